namespace C1.Util.Licensing
{
    static partial class VersionConst
    {
    }
}
