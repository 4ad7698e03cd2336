// Stand-in for the phone that starts the app: dotnet run --project stubs/phone -- <backend base URL>
using System;

if (args.Length != 1)
{
    Console.Error.WriteLine("usage: phone <backend base URL>, e.g. http://127.0.0.1:8122/Home/");
    return 2;
}
altevik.appconstants.baseurl = args[0];
return Phone.Run();
