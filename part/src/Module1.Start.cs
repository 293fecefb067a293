internal partial class Module1
{
    internal static unsafe GcoWriter* sharedWriter;

    // Millimetres per file unit, set by cvt_make_common through SetUnits.
    internal static double units = 1.0;

    // The uid of each part view converted, against the detail it belongs to.
    internal static System.Collections.Generic.Dictionary<string, int> uids = new System.Collections.Generic.Dictionary<string, int>();

    /// <summary>
    /// Loads the XML file named by the first argument and writes the converted records to standard
    /// output, returning 1 when the argument is missing or the file fails to load and 0 otherwise;
    /// arguments after the first are ignored.
    /// </summary>
    internal static int Main(string[] args)
    {
        if (args.Length < 1)
        {
            System.Console.Error.WriteLine("usage: part <file.xml>");
            return 1;
        }
        var cvt = new CvtContext();
        cvt.src = new System.Xml.XmlDocument();
        try
        {
            cvt.src.Load(args[0]);
        }
        catch (System.Exception e)
        {
            System.Console.Error.WriteLine(e.Message);
            return 1;
        }
        cvt.dst = System.Console.Out;
        // This call has to come before the units line, because that line prints the value it
        // leaves in units.
        cvt_make_common(cvt);
        // InvariantCulture keeps a point as the decimal separator whatever the locale, so 25.4 is
        // never written as "25,4".
        cvt.dst.WriteLine("units\t" + units.ToString(System.Globalization.CultureInfo.InvariantCulture));
        var detailId = 0;
        // The path matches Part elements anywhere in the document, and detail ids count them from
        // 1 in document order; a Part with no versions still gets its detail line.
        foreach (System.Xml.XmlNode part in cvt.src.DocumentElement.SelectNodes("//DataContainer/Part"))
        {
            detailId++;
            // Each Part needs an Id/Identifier element with an id attribute, whose value is
            // written as it stands.
            cvt.dst.WriteLine("detail\t{0}\t{1}", detailId, part.SelectSingleNode("Id/Identifier/@id").Value);
            foreach (System.Xml.XmlNode version in part.SelectNodes("Versions/PartVersion"))
            {
                cvt_make_part_version(cvt, version, detailId);
            }
        }
        return 0;
    }

    /// <summary>
    /// Maps the node's uid attribute text to detailId; a node without a uid is skipped, and a uid
    /// seen again is overwritten by the later detail.
    /// </summary>
    internal static void cvt_register_uid(System.Xml.XmlNode root, int detailId)
    {
        var uid = root.Attributes.GetNamedItem("uid");
        if (uid != null)
        {
            uids[uid.InnerText] = detailId;
        }
    }

    /// <summary>
    /// Writes one property line per assigned value, taking the name from the node that
    /// cvt_find_refnode returns for the value's Definition child and the text from its
    /// ValueComponent.
    /// </summary>
    internal static void cvt_add_properties(CvtContext cvt, System.Xml.XmlNode root, int detailId)
    {
        foreach (System.Xml.XmlNode value in root.SelectNodes("PropertyValueAssignment/AssignedPropertyValues/PropertyValue"))
        {
            var definition = cvt_find_refnode(cvt, value.SelectSingleNode("Definition"));
            cvt.dst.WriteLine("property\t{0}\t{1}\t{2}", detailId, definition.SelectSingleNode("Name").InnerText, value.SelectSingleNode("ValueComponent").InnerText);
        }
    }

    internal static void cvt_make_file(CvtContext cvt, System.Xml.XmlNode root, int detailId)
    {
        // A null node writes nothing, so callers can pass the result of an optional
        // SelectSingleNode straight in.
        if (root != null)
        {
            cvt.dst.WriteLine("file\t{0}\t{1}", detailId, root.SelectSingleNode("Id/Identifier/@id").Value);
        }
    }

    /// <summary>
    /// Allocates size bytes of unmanaged memory with AllocHGlobal, whose contents are not cleared;
    /// release them with delete.
    /// </summary>
    internal static unsafe void* @new(ulong size)
    {
        return (void*)System.Runtime.InteropServices.Marshal.AllocHGlobal((System.IntPtr)(long)size);
    }

    internal static unsafe void delete(void* ptr)
    {
        System.Runtime.InteropServices.Marshal.FreeHGlobal((System.IntPtr)ptr);
    }

    internal static unsafe GcoWriter* ConstructWriter(GcoWriter* writer)
    {
        *writer = default(GcoWriter);
        return writer;
    }

    internal static unsafe void DestroyWriter(GcoWriter* writer)
    {
        // The fields own no memory, so the destructor only clears them.
        *writer = default(GcoWriter);
    }
}
