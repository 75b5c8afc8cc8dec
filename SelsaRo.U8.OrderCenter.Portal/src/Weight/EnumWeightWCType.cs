/*
 * Picks one of two weight modes, bfb or weightKg; bfb is the default.
 */
namespace SelsaRo.U8.OrderCenter.Portal.Weight
{
    public enum EnumWeightWCType { bfb, weightKg };
}
