// Does the calling program's part: sets the courier settings, registers the module, submits the
// order read from a JSON file and writes its label to label.html.
// Usage: dotnet run --project example -- order.json [url companyId key]
// (else ZTO_URL, ZTO_COMPANY_ID and ZTO_KEY).
using Jalrano.Kuaidi;
using Jalrano.Kuaidi.Json;
using Jalrano.Kuaidi.Models;
using Jalrano.Kuaidi.Zto;
using Jalrano.Kuaidi.Zto.Common;
using Microsoft.Extensions.DependencyInjection;
using NLog;
using System;
using System.IO;

string Setting(int index, string name) =>
    args.Length > index ? args[index] : Environment.GetEnvironmentVariable(name);

if (args.Length < 1)
{
    Console.Error.WriteLine("usage: Example order.json [url companyId key]");
    return 2;
}
ZtoExpressApi.Url = Setting(1, "ZTO_URL")?.TrimEnd('/');
ZtoExpressApi.CompanyId = Setting(2, "ZTO_COMPANY_ID");
ZtoExpressApi.Key = Setting(3, "ZTO_KEY");
LogManager.Setup().LoadConfiguration(builder => builder.ForLogger().WriteToConsole());

using var provider = new ServiceCollection().AddJalranoKuaidiZto().BuildServiceProvider();
var express = provider.GetRequiredService<IExpressService>();
var order = File.ReadAllText(args[0]).ToObject<OrderInfoView>();
var response = express.SubmitOrder(order);

Console.WriteLine($"Success: {response.Success}");
Console.WriteLine($"Reason: {response.Reason}");
Console.WriteLine($"OrderCode: {response.Order?.OrderCode}");
Console.WriteLine($"LogisticCode: {response.Order?.LogisticCode}");
if (response.PrintTemplate != null)
{
    File.WriteAllText("label.html", response.PrintTemplate);
    Console.WriteLine($"Label: {Path.GetFullPath("label.html")}");
}
return response.Success ? 0 : 1;
