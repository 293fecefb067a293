internal class CvtContext
{
    // The document being converted.
    internal System.Xml.XmlDocument src;

    // Where the records go, one line each with tab-separated fields.
    internal System.IO.TextWriter dst;
}
