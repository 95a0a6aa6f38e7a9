// Stand-in for the courier's open platform: serves submitOrderCode and bagAddrMarkGetmark on a
// loopback address until the process is stopped.
// Usage: dotnet run --project stubs/ZtoOpenPlatform -- [address] [companyId] [key]
// (else ZTO_URL, ZTO_COMPANY_ID and ZTO_KEY; address defaults to http://127.0.0.1:8765/).
using System;
using System.Threading;
using ZtoOpenPlatform;

string Setting(int index, string name, string fallback) =>
    args.Length > index ? args[index] : Environment.GetEnvironmentVariable(name) ?? fallback;

string address = Setting(0, "ZTO_URL", "http://127.0.0.1:8765/");
var server = new OpenPlatformServer(Setting(1, "ZTO_COMPANY_ID", "test-company"), Setting(2, "ZTO_KEY", "test-key"));
server.Start(address);
Console.WriteLine($"Courier stand-in listening on {address}");
Thread.Sleep(Timeout.Infinite);
