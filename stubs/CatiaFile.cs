// Stand-in for the reader of CATIA model files, a CAD system's format that is not rebuilt here.
// It reads a plain text file instead, one model a line: "model name: set, set, ...".
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Catia
    {
    class CatiaFile
        {
        private readonly List<string[]> _sets = new List<string[]>();

        public CatiaFile (string fileName)
            {
            Models = new List<string>();
            foreach (string line in File.ReadAllLines (fileName).Where (l => !string.IsNullOrWhiteSpace (l)))
                {
                int colon = line.IndexOf (':');
                Models.Add ((colon < 0 ? line : line.Substring (0, colon)).Trim());
                _sets.Add (colon < 0 ? new string[0] : line.Substring (colon + 1).Split (',').Select (s => s.Trim()).Where (s => s.Length > 0).ToArray());
                }
            }

        /// <summary>
        /// The model names, in the file's order.
        /// </summary>
        public List<string> Models { get; private set; }

        /// <summary>
        /// The set names of the model numbered from 1.
        /// </summary>
        public string[] Sets (int model)
            {
            return _sets[model - 1];
            }
        }
    }
