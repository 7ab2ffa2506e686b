using System;
using System.IO;
using DalmeLio.Unity;
using DalmeLio.Unity.DocumentStore;
using DalmeLio.Unity.LogImpl;

// dotnet run --project 002_DalmeLioUnity/Example -- FOLDER KEY [TEXT]: stores a document holding
// TEXT under KEY in FOLDER when TEXT is given, then reads KEY through a cache and prints it.
if (args.Length < 2)
{
    Console.Error.WriteLine("usage: Example FOLDER KEY [TEXT]");
    return 1;
}

Log.SetImplementation(new TraceLog());
Directory.CreateDirectory(args[0]);
IDocumentStore files = new FilesystemDocumentStore(args[0]);
if (args.Length > 2)
    files.Put(args[1], new Note { Text = args[2], Saved = DateTime.UtcNow });

IDocumentSource source = new CachedSource(new InMemoryDocumentSource(), files);
var note = source.GetOrNull<Note>(args[1]);
Console.WriteLine(note == null
    ? string.Format("No document under {0}.", args[1])
    : string.Format("{0}: \"{1}\", saved {2:u}", args[1], note.Text, note.Saved));
return 0;

class Note
{
    public string Text;
    public DateTime Saved;
}
