// JaltaRia in use: the host's part and no more. Registers the component as the IDE would, opens
// the port named on the command line, sends each line typed, prints what arrives and each change
// of the modem lines, and closes the port at the end of input.
using System;
using System.Linq;
using Borland.Vcl.Units;
using JaltaRia;

JaltaRia.Units.JaltaRia.Register();
foreach (var page in Classes.Palette)
    Console.WriteLine($"palette page \"{page.Key}\": {string.Join(", ", page.Value.Select(c => c.Name))}");

var port = new TJaltaRia(null) { Port = args.Length > 0 ? args[0] : "COM3" };
port.OnConnect = (sender, p) => Console.WriteLine($"connected to {p}");
port.OnReceive = (sender, text) => Console.WriteLine($"received: {text}");
port.OnLineStatusChange = (sender, lines) => Console.WriteLine($"line status: {lines}");
port.OnDisconnect = (sender, p) => Console.WriteLine($"disconnected from {p}");
if (!port.Open())
{
    Console.WriteLine($"{port.Port} could not be opened");
    return 1;
}
string line;
while ((line = Console.ReadLine()) != null)
    if (!port.Send(line + "\n"))
        Console.WriteLine("send failed");
port.Close();
return 0;
