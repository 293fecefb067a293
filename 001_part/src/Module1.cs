internal partial class Module1
{
    internal static unsafe void cvt_make_common(CvtContext cvt)
    {
        // GetWriter(0) creates the shared writer on first use and never clears it; flag 1 would
        // free and reset the inner writer instead.
        var n = GetWriter(0);
        // Every Unit element in the document is visited in order, but a metre or inch match ends
        // the loop at once, so the first such unit wins.
        var current = cvt.src.DocumentElement.SelectNodes("//DataContainer/Unit").GetEnumerator();
        if (current.MoveNext())
        {
            do
            {
                var xmlNode = ((System.Xml.XmlNode)current.Current).SelectSingleNode("Name");
                var xmlNode2 = ((System.Xml.XmlNode)current.Current).SelectSingleNode("Prefix");
                // Missing Name or Prefix elements compare as empty, so a unit without a Prefix
                // counts as the base unit.
                string text2 = "";
                string text = text2;
                string text3 = text2;
                if (xmlNode != null)
                {
                    text = xmlNode.InnerText;
                }
                if (xmlNode2 != null)
                {
                    text3 = xmlNode2.InnerText;
                }
                // Each factor converts one file unit to millimetres, e.g. centimetre gives 10, so
                // a length of 3.5 becomes 35 mm.
                if (text == "metre")
                {
                    if (text3 == "")
                    {
                        SetUnits(n, 1000.0);
                    }
                    else if (text3 == "milli")
                    {
                        SetUnits(n, 1.0);
                    }
                    else if (text3 == "centi")
                    {
                        SetUnits(n, 10.0);
                    }
                    else if (text3 == "micro")
                    {
                        SetUnits(n, 0.001);
                    }
                    else if (text3 == "nano")
                    {
                        SetUnits(n, 1e-6);
                    }
                    // An unmatched prefix still breaks out, leaving the scale as it was before
                    // this unit.
                    break;
                }
                if (text == "inch")
                {
                    if (text3 == "")
                    {
                        SetUnits(n, 25.4);
                    }
                    else if (text3 == "milli")
                    {
                        SetUnits(n, 0.0254);
                    }
                    else if (text3 == "micro")
                    {
                        SetUnits(n, 2.54e-5);
                    }
                    break;
                }
                if (text == "feet")
                {
                    // One foot is 12 × 25.4 = 304.8 mm; the literal is that product as a double.
                    SetUnits(n, 304.79999999999995);
                    break;
                }
                // Any other unit name falls back to 1 and the search carries on, so a later metre
                // or inch unit can still override it.
                SetUnits(n, 1.0);
            }
            while (current.MoveNext());
        }
    }

    internal static void cvt_make_part_version(CvtContext cvt, System.Xml.XmlNode root, int detailId)
    {
        if (root != null)
        {
            // Nodes carrying uidRef are only references to an element defined elsewhere, so they
            // are skipped here to avoid handling the same data twice.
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

    internal static void cvt_make_part_view(CvtContext cvt, System.Xml.XmlNode root, int detailId)
    {
        if (root != null)
        {
            if (cvt_is_uidref(root) == 0)
            {
                // The view's uid is recorded against detailId before its properties and files are
                // added.
                cvt_register_uid(root, detailId);
                cvt_add_properties(cvt, root, detailId);
                var enumerator = root.SelectNodes("DocumentAssignment").GetEnumerator();
                if (enumerator.MoveNext())
                {
                    do
                    {
                        var child = ((System.Xml.XmlNode)enumerator.Current).SelectSingleNode("AssignedDocument ");
                        var value = child.Attributes.GetNamedItem("uidRef").InnerText;
                        // The assigned document is resolved through its uidRef to the element
                        // carrying the matching uid.
                        var xmlNode = cvt_find_refnode(cvt, child);
                        var xmlNode2 = xmlNode.SelectSingleNode("Views/DocumentDefinition/Files/DigitalFile");
                        // When the document has no DigitalFile entry, the document element itself
                        // is passed on as the file.
                        if (xmlNode2 == null)
                        {
                            cvt_make_file(cvt, xmlNode, detailId);
                        }
                        else
                        {
                            var node2 = cvt_find_refnode(cvt, xmlNode2);
                            cvt_make_file(cvt, node2, detailId);
                        }
                    }
                    while (enumerator.MoveNext());
                }
            }
        }
    }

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

    internal static System.Xml.XmlNode cvt_find_refnode(CvtContext cvt, System.Xml.XmlNode n)
    {
        if (n == null)
        {
            return null;
        }
        var value = n.Attributes.GetNamedItem("uidRef");
        if (value == null)
        {
            return null;
        }
        // The uid is inserted into an XPath literal in single quotes; the search covers the whole
        // document and returns the first match or null.
        return cvt.src.DocumentElement.SelectSingleNode(string.Format("//*[@uid = '{0}']", value.InnerText));
    }

    internal static unsafe GcoWriter* GetWriter(int flag)
    {
        GcoWriter* result;
        if (agr == null)
        {
            // Space for five 8-byte fields is allocated; the finally block frees it only if
            // setting up the writer threw.
            var ptr = @new(8 * 5UL);
            var flag2 = false;
            try
            {
                if (ptr != null)
                {
                    result = ahx((GcoWriter*)ptr);
                    flag2 = true;
                }
                else
                {
                    result = null;
                    flag2 = true;
                }
            }
            finally
            {
                if (!flag2)
                {
                    delete(ptr);
                }
            }
            // The first field of the shared block holds the current inner writer; 0 means none has
            // been set.
            agr = result;
            *(long*)result = 0L;
        }
        if (flag == 1)
        {
            result = *(GcoWriter**)agr;
            if (result != null)
            {
                ahy(result);
                delete(result);
            }
            *(long*)agr = 0L;
        }
        else if (*(long*)agr != 0L)
        {
            return *(GcoWriter**)agr;
        }
        return agr;
    }

    internal static unsafe int SetUnits(GcoWriter* writer, double sunits)
    {
        // The scale is kept in one static field, so the writer argument has no effect and the last
        // call wins.
        units = sunits;
        return 0;
    }

    internal static byte[] MakeNullTermUTF8(string dotnet_str)
    {
        if (dotnet_str == null)
        {
            return null;
        }
        // One extra byte is reserved for the terminating zero written after the encoded text.
        var array = new byte[System.Text.Encoding.UTF8.GetByteCount(dotnet_str) + 1];
        var num = (ulong)System.Text.Encoding.UTF8.GetBytes(dotnet_str, 0, dotnet_str.Length, array, 0);
        array[(int)num] = 0;
        return array;
    }
}
