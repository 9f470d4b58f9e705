/*
 * Options type that adds no members to its BarEncoderOptions base.
 */
namespace C1.FenleVel.BarCode
{
    internal class EncoderEan128Options : BarEncoderOptions
    {
        public EncoderEan128Options()
        {
        }
    }
}
