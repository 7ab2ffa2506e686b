using System;
using Hackeon.Play;

// dotnet run --project 001_Hackeon/Play -- [SEED] [tutorial]; commands on standard input (see README.md).
var seed = 1;
var tutorial = false;
foreach (var arg in args)
{
    if (arg == "tutorial") tutorial = true;
    else if (!int.TryParse(arg, out seed))
    {
        Console.Error.WriteLine("usage: Play [SEED] [tutorial]");
        return 1;
    }
}

var host = Host.Build(seed, tutorial);
string line;
while ((line = Console.ReadLine()) != null)
    host.Execute(line, Console.Out);
return 0;
