// Stand-in for the host's part, what Android does for an installed app: creates the launcher
// activity, runs it on the device stand-in and hands over to the device's console.
using Android.App;
using CALDATO.Mobile.App.Droid;

DeviceConsole.Start(new MainActivity());
DeviceConsole.Run(System.Console.In);
