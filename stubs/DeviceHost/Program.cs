// Stands in for holding the phone: starts it (Phone.Start) and shows the app on the terminal, reading the user's
// commands from stdin (so a piped script replays a run).
// usage: DeviceHost [--folder DIR] [--server http://HOST:PORT] [--reset]
using System.Collections.Concurrent;
using DeviceHost;

string folder = null, server = null;
var reset = false;
for (int i = 0; i < args.Length; i++)
{
    switch (args[i])
    {
        case "--folder" when i + 1 < args.Length: folder = args[++i]; break;
        case "--server" when i + 1 < args.Length: server = args[++i]; break;
        case "--reset": reset = true; break;
        default:
            Console.WriteLine("usage: DeviceHost [--folder DIR] [--server http://HOST:PORT] [--reset]");
            return 2;
    }
}

var phone = Phone.Start(folder, server, reset);
var stop = false;   // Ctrl+C / SIGTERM: the in-process server's host catches them and stops
phone.Server?.Lifetime.ApplicationStopping.Register(() => stop = true);
Console.WriteLine($"[device] phone folder {phone.Folder}, server {phone.ServerUrl}; type help");

// The user types while the app keeps running: lines are read on their own thread.
var input = new BlockingCollection<string>();
new Thread(() =>
{
    string line;
    while ((line = Console.ReadLine()) != null) input.Add(line);
    input.CompleteAdding();
}) { IsBackground = true }.Start();

string last = null;
void Show(bool always)
{
    var screen = phone.Render();
    var changed = Page(screen) != Page(last) || screen.Contains("(toast: ");   // a toast shows once
    if (!changed && !always) return;
    if (changed) Console.Write((always ? "" : "\n") + screen);
    last = screen;
    Console.Write("> ");
}

static string Page(string screen) => screen == null ? null : string.Join("\n", screen.Split('\n').Where(l => !l.StartsWith("(toast: ")));

Show(true);
var busy = false;
while (!phone.Closed && !stop)
{
    if (input.TryTake(out var line))
    {
        if (Console.IsInputRedirected) Console.WriteLine(line);   // a script: show what was "typed"
        if (line.Trim() == "quit") break;
        var reply = phone.Do(line);
        if (reply.Length > 0) Console.WriteLine(reply.TrimEnd());
        if (line.Trim() == "screen") last = null;
        if (!phone.Closed) Show(true);
        continue;
    }
    if (input.IsCompleted) break;
    // Between commands the app keeps running (timers, replies); a changed screen is printed again.
    if (phone.Loop.RunOne(TimeSpan.FromMilliseconds(50))) busy = true;
    else if (busy)
    {
        busy = false;
        Show(false);
    }
}
Console.WriteLine();
phone.Dispose();
return 0;
