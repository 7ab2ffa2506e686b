/*
 * Keeps each document as a JSON file named after its key under a base directory, serialised with
 * JsonFx's JsonWriter and read back with its JsonReader.
 */
using System;
using System.IO;
using JsonFx.Json;

namespace DalmeLio.Unity.DocumentStore
{
    public class FilesystemDocumentStore : IDocumentStore, IDocumentSource
    {
        private readonly string _baseDirectory;

        public FilesystemDocumentStore(string baseDirectoryPath)
        {
            _baseDirectory = baseDirectoryPath;
        }

        private string GetPathForKey(string key)
        {
            // E.g. base "Saves" and key "player" give Saves/player.json; a rooted key makes
            // Combine drop the base.
            var path = System.IO.Path.Combine(_baseDirectory, key + ".json");

            return path;
        }

        void IDocumentStore.Put<T>(string key, T item)
        {
            var path = GetPathForKey(key);

            // StreamWriter overwrites an existing file and fails if the directory does not exist.
            using (var stream = new StreamWriter(path))
            {
                var writer = new JsonWriter();
                var text = writer.Write(item);
            
                stream.Write(text);
            }
        }

        T IDocumentSource.GetOrNull<T>(string key)
        {
            try
            {
                var path = GetPathForKey(key);

                if (!File.Exists(path))
                {
                    this.D("No existing file for key {0}.", key);

                    // A missing file is not an error; reference types get null.
                    return default(T);
                }

                using (var stream = new StreamReader(path))
                {
                    var text = stream.ReadToEnd();

                    var reader = new JsonReader();
                    var result = reader.Read<T>(text);

                    return result;
                }
            }
            catch (Exception ex)
            {
                // Every failure, including bad JSON, is rethrown with the type name and the cause
                // as inner exception.
                throw new Exception(string.Format("Exception while getting generic type {0}.", typeof(T).FullName), ex);
            }
        }
    }
}
