// Stand-in for the Parse client and its server, which can't be had here: each object is a JSON
// file, <folder>/<ClassName>/<objectId>.json, in the folder PARSE_DATA names (stubs/parse by default).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace Parse {
    public class ParseObject {
        readonly Dictionary<string, object> fields;

        internal ParseObject(string json) {
            fields = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(json).ToDictionary(f => f.Key, f => Decode(f.Value));
        }

        public static ParseQuery<ParseObject> GetQuery(string className) => new ParseQuery<ParseObject>(className);

        public T Get<T>(string key) => (T)Convert.ChangeType(fields[key], typeof(T));

        static object Decode(JsonElement value) => value.ValueKind switch {
            JsonValueKind.True => true,
            JsonValueKind.False => false,
            JsonValueKind.Number => value.GetDouble(),
            JsonValueKind.String => value.GetString(),
            _ => null
        };
    }

    public class ParseQuery<T> where T : ParseObject {
        readonly string className;

        internal ParseQuery(string className) {
            this.className = className;
        }

        /// <summary>
        /// Reads the object off the main thread; a missing one faults the task.
        /// </summary>
        public Task<T> GetAsync(string objectId) => Task.Run(() => {
            string path = Path.Combine(Environment.GetEnvironmentVariable("PARSE_DATA") ?? Path.Combine("stubs", "parse"), className, objectId + ".json");
            if (!File.Exists(path)) {
                throw new FileNotFoundException("Object not found: " + className + " " + objectId);
            }
            return (T)new ParseObject(File.ReadAllText(path));
        });
    }
}
