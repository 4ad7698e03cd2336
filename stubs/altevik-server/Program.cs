// Stand-in for the app's own backend, which can't be had here: POST /Home/<action>, JSON in and out.
// dotnet run --project stubs/altevik-server -- --urls http://127.0.0.1:8122 [--topics other-topics.json]
using System;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using altevik_server;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
var app = builder.Build();
var topics = builder.Configuration["topics"] ?? Path.Combine(AppContext.BaseDirectory, "topics.json");
var backend = new Backend(JsonNode.Parse(File.ReadAllText(topics)).AsArray());
app.MapPost("/Home/{action}", (string action, JsonObject body) =>
{
    lock (backend)
    {
        var answer = backend.Answer(action, body);
        return answer == null ? Results.NotFound() : Results.Text(JsonSerializer.Serialize(answer), "application/json");
    }
});
app.Run();
