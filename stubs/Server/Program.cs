// Stand-in for the central service and the libraries' portals: serves them until stopped (Servidor.cs).
var endereco = args.Length > 0 ? args[0] : "http://localhost:5080/";
Servidor.Iniciar(endereco);
System.Console.WriteLine($"Central service at {endereco}api, portals at {endereco}portal/N");
System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
