/*
 * Keeps a user's option values as pages of name and command pairs, tied to one file path. The
 * constructor loads that file when it exists. After that, Clear, AddPage and AddData edit the
 * lists in memory, and Save rewrites the whole file from them. Pages and their data keep insertion
 * order, and duplicate page or data names are not checked. ConfigPageDataModel uses the same class
 * for a mask page's file.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace ConfigurationManager.Model
    {
    interface IDataItem
        {
        string Name { get; }
        string Command { get; }
        }

    interface IPageItem
        {
        string Name { get; }
        List<IDataItem> Data { get; }
        }

    interface IUserOptions
        {
        string Name { get; }
        List<IPageItem> Pages { get; }
        void Clear();
        IPageItem AddPage (string name);
        void AddData (IPageItem page, string name, string command);
        void Save();
        }

    /// <summary>
    /// The option values of a user, by page:
    /// &lt;UserOptions&gt;&lt;Page Name&gt;&lt;Data Name Command/&gt;...&lt;/Page&gt;&lt;/UserOptions&gt;
    /// </summary>
    class UserOptions : IUserOptions
        {
        private class DataItem : IDataItem
            {
            public string Name { get; set; }
            public string Command { get; set; }
            }

        private class PageItem : IPageItem
            {
            private readonly List<IDataItem> _data = new List<IDataItem>();
            public string Name { get; set; }
            public List<IDataItem> Data { get { return _data; } }
            }

        private readonly List<IPageItem> _pages = new List<IPageItem>();

        /// <summary>
        /// Reads the file when it exists; else the options start empty.
        /// </summary>
        public UserOptions (string fileName)
            {
            // The same path is read here and written back by Save.
            Name = fileName;
            // A missing file is not an error; the options start empty.
            if (File.Exists (fileName))
                {
                foreach (XElement page in XDocument.Load (fileName).Root.Elements ("Page"))
                    {
                    // A Page element without a Name attribute gives a page whose name is null.
                    IPageItem item = AddPage ((string)page.Attribute ("Name"));
                    foreach (XElement data in page.Elements ("Data"))
                        AddData (item, (string)data.Attribute ("Name"), (string)data.Attribute ("Command"));
                    }
                }
            }

        public string Name { get; private set; }

        public List<IPageItem> Pages
            {
            get { return _pages; }
            }

        public void Clear()
            {
            _pages.Clear();
            }

        public IPageItem AddPage (string name)
            {
            // A name that is already used adds a second, separate page.
            PageItem page = new PageItem { Name = name };
            _pages.Add (page);
            return page;
            }

        public void AddData (IPageItem page, string name, string command)
            {
            page.Data.Add (new DataItem { Name = name, Command = command });
            }

        public void Save()
            {
            // XAttribute throws on a null value, so a null page name, data name or command makes
            // Save fail. A page with no data is written as an empty Page element.
            new XElement ("UserOptions", _pages.Select (p => new XElement ("Page", new XAttribute ("Name", p.Name),
                p.Data.Select (d => new XElement ("Data", new XAttribute ("Name", d.Name), new XAttribute ("Command", d.Command))))))
                .Save (Name);
            }
        }
    }
