// Stand-in notes server for the download hosts that the app names, which can't be reached here.
// The app reaches it as its HTTP proxy (http_proxy=http://127.0.0.1:PORT): it answers each
// proxy-form request (GET http://host/path) with the file at that path under the folder it is
// given, and 404 where there is none. It listens on 127.0.0.1 only.
// Usage: NotesServer FOLDER [PORT]   (PORT 5080 by default; 0 picks a free one)
using System.IO;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

var folder = Path.GetFullPath(args[0]);
var app = WebApplication.Create();
app.Urls.Add($"http://127.0.0.1:{(args.Length > 1 ? args[1] : "5080")}");
app.Run(async context =>
{
    var path = Path.Combine(folder, context.Request.Path.Value.TrimStart('/'));
    if (File.Exists(path))
        await context.Response.SendFileAsync(path);
    else
        context.Response.StatusCode = StatusCodes.Status404NotFound;
});
app.Run();
