internal partial class Module1
{
    /// <summary>
    /// Scans every DataContainer/Unit element in the source and sets the units scale as millimetres
    /// per source unit, treating a missing Name or Prefix as empty. The loop stops at the first
    /// metre, inch or feet unit. Any other name sets 1.0 and moves on to the next unit. For
    /// example, centimetres give 10.0 and feet give 12 × 25.4 = 304.8.
    /// </summary>
    internal static unsafe void cvt_make_common(CvtContext cvt)
    {
        // With flag 0, this returns the current inner writer if one is set, or else the shared
        // writer, and clears nothing.
        var writer = GetWriter(0);
        var current = cvt.src.DocumentElement.SelectNodes("//DataContainer/Unit").GetEnumerator();
        if (current.MoveNext())
        {
            do
            {
                var nameNode = ((System.Xml.XmlNode)current.Current).SelectSingleNode("Name");
                var prefixNode = ((System.Xml.XmlNode)current.Current).SelectSingleNode("Prefix");
                string name = "";
                string prefix = "";
                if (nameNode != null)
                {
                    name = nameNode.InnerText;
                }
                if (prefixNode != null)
                {
                    prefix = prefixNode.InnerText;
                }
                if (name == "metre")
                {
                    if (prefix == "")
                    {
                        SetUnits(writer, 1000.0);
                    }
                    else if (prefix == "milli")
                    {
                        SetUnits(writer, 1.0);
                    }
                    else if (prefix == "centi")
                    {
                        SetUnits(writer, 10.0);
                    }
                    else if (prefix == "micro")
                    {
                        SetUnits(writer, 0.001);
                    }
                    else if (prefix == "nano")
                    {
                        SetUnits(writer, 1e-6);
                    }
                    break;
                }
                if (name == "inch")
                {
                    if (prefix == "")
                    {
                        SetUnits(writer, 25.4);
                    }
                    else if (prefix == "milli")
                    {
                        SetUnits(writer, 0.0254);
                    }
                    else if (prefix == "micro")
                    {
                        SetUnits(writer, 2.54e-5);
                    }
                    break;
                }
                if (name == "feet")
                {
                    // One foot is 12 inches of 25.4 mm.
                    SetUnits(writer, 12 * 25.4);
                    break;
                }
                // A unit name not matched above falls back to 1.0, but a recognized unit later in
                // the list still overrides it.
                SetUnits(writer, 1.0);
            }
            while (current.MoveNext());
        }
    }

    /// <summary>
    /// Only a full definition is expanded; a node carrying uidRef is a reference, so it is skipped.
    /// Each PartView under Views is converted with the same detailId.
    /// </summary>
    internal static void cvt_make_part_version(CvtContext cvt, System.Xml.XmlNode root, int detailId)
    {
        if (root != null)
        {
            if (cvt_is_uidref(root) == 0)
            {
                var enumerator = root.SelectNodes("Views/PartView").GetEnumerator();
                if (enumerator.MoveNext())
                {
                    do
                    {
                        cvt_make_part_view(cvt, (System.Xml.XmlNode)enumerator.Current, detailId);
                    }
                    while (enumerator.MoveNext());
                }
            }
        }
    }

    /// <summary>
    /// Registers this view's uid against detailId and adds its properties before handling any
    /// files. Each DocumentAssignment's AssignedDocument reference is resolved to its document
    /// node. When that document lists a DigitalFile, the file's own referenced node is converted;
    /// otherwise the document node itself is.
    /// </summary>
    internal static void cvt_make_part_view(CvtContext cvt, System.Xml.XmlNode root, int detailId)
    {
        if (root != null)
        {
            if (cvt_is_uidref(root) == 0)
            {
                cvt_register_uid(root, detailId);
                cvt_add_properties(cvt, root, detailId);
                var enumerator = root.SelectNodes("DocumentAssignment").GetEnumerator();
                if (enumerator.MoveNext())
                {
                    do
                    {
                        var child = ((System.Xml.XmlNode)enumerator.Current).SelectSingleNode("AssignedDocument");
                        var document = cvt_find_refnode(cvt, child);
                        var digitalFile = document.SelectSingleNode("Views/DocumentDefinition/Files/DigitalFile");
                        if (digitalFile == null)
                        {
                            cvt_make_file(cvt, document, detailId);
                        }
                        else
                        {
                            var file = cvt_find_refnode(cvt, digitalFile);
                            cvt_make_file(cvt, file, detailId);
                        }
                    }
                    while (enumerator.MoveNext());
                }
            }
        }
    }

    /// <summary>
    /// Returns 1 only when the node has a uidRef attribute. A null node or a node without the
    /// attribute gives 0.
    /// </summary>
    internal static int cvt_is_uidref(System.Xml.XmlNode root)
    {
        if (root != null)
        {
            if (root.Attributes.GetNamedItem("uidRef") != null)
            {
                return 1;
            }
        }
        return 0;
    }

    /// <summary>
    /// Resolves a reference by searching the whole source document for an element whose uid equals
    /// this node's uidRef text. It returns the first match in document order, or null when the
    /// node, the attribute or a match is missing.
    /// </summary>
    internal static System.Xml.XmlNode cvt_find_refnode(CvtContext cvt, System.Xml.XmlNode node)
    {
        if (node == null)
        {
            return null;
        }
        var uidRef = node.Attributes.GetNamedItem("uidRef");
        if (uidRef == null)
        {
            return null;
        }
        return cvt.src.DocumentElement.SelectSingleNode(string.Format("//*[@uid = '{0}']", uidRef.InnerText));
    }

    /// <summary>
    /// Lazily allocates and constructs one shared 40-byte writer block on first use. Flag 1
    /// destroys and frees any inner writer, clears it and returns the shared block. Any other flag
    /// returns the inner writer when set, else the shared block.
    /// </summary>
    internal static unsafe GcoWriter* GetWriter(int flag)
    {
        GcoWriter* result;
        if (sharedWriter == null)
        {
            var ptr = @new(8 * 5UL);
            var constructed = false;
            try
            {
                if (ptr != null)
                {
                    result = ConstructWriter((GcoWriter*)ptr);
                    constructed = true;
                }
                else
                {
                    result = null;
                    constructed = true;
                }
            }
            finally
            {
                // constructed stays false only if ConstructWriter threw, so the raw allocation is
                // released before the exception propagates.
                if (!constructed)
                {
                    delete(ptr);
                }
            }
            // The first field of the shared block holds the current inner writer; null means none
            // has been set.
            sharedWriter = result;
            result->inner = null;
        }
        if (flag == 1)
        {
            result = sharedWriter->inner;
            if (result != null)
            {
                DestroyWriter(result);
                delete(result);
            }
            sharedWriter->inner = null;
        }
        else if (sharedWriter->inner != null)
        {
            return sharedWriter->inner;
        }
        return sharedWriter;
    }

    /// <summary>
    /// Stores the scale in the static units field, so the last call wins whichever writer is
    /// passed. It always returns 0.
    /// </summary>
    internal static unsafe int SetUnits(GcoWriter* writer, double sunits)
    {
        units = sunits;
        return 0;
    }

    /// <summary>
    /// Encodes the string as UTF-8 with one extra byte for a terminating zero, and null input gives
    /// null. For example, "é" encodes to 2 bytes, so the array holds 3.
    /// </summary>
    internal static byte[] MakeNullTermUTF8(string dotnet_str)
    {
        if (dotnet_str == null)
        {
            return null;
        }
        var array = new byte[System.Text.Encoding.UTF8.GetByteCount(dotnet_str) + 1];
        var length = System.Text.Encoding.UTF8.GetBytes(dotnet_str, 0, dotnet_str.Length, array, 0);
        // length is the encoded byte count, so this index is exactly the reserved last slot.
        array[length] = 0;
        return array;
    }
}
