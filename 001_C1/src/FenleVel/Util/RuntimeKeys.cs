namespace C1.FenleVel.Util
{
    internal class RuntimeKeys
    {
        // Constant for validation of obfuscated strings.
        internal const string c_TelviLorMagic = "c1v01xKnEi8asw4ZZxo/Ei8Sbw540wovDtMKYxJ0=";
    }
}
