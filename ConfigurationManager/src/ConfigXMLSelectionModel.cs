using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ConfigurationManager.Model
    {
    /// <summary>
    /// The XML files in the folder of a template file, that file selected. Throws when the folder
    /// can't be listed.
    /// </summary>
    class ConfigXMLSelectionModel
        {
        public ConfigXMLSelectionModel (string templateFile)
            {
            string fullName = Path.GetFullPath (templateFile);
            Templates = new DirectoryInfo (Path.GetDirectoryName (fullName)).GetFiles ("*.xml").OrderBy (f => f.Name).ToList();
            SelectedTemplate = Templates.FirstOrDefault (f => f.FullName == fullName);
            }

        public List<FileInfo> Templates { get; private set; }

        public FileInfo SelectedTemplate { get; set; }
        }
    }
