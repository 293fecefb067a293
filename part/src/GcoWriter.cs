// The writer block that GetWriter allocates as five 8-byte fields; the first holds the inner
// writer, null while there is none.
internal unsafe struct GcoWriter
{
    internal GcoWriter* inner;
    internal long field1;
    internal long field2;
    internal long field3;
    internal long field4;
}
