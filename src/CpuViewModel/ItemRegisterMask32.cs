/*
 * Builds a 32-bit mask from a layout item with the same priority as the other widths: explicit
 * Mask, then StartBit/Length block, then a width below 32, then the full mask with false.
 */
namespace CpuWin.CpuViewModel
{
    //############################################################
    public class ItemRegisterMask32: ItemRegisterMaskBase
    {
        public ItemRegisterMask32(uint _ItemWidth, uint _StartBit, uint _Length, ulong _Mask)
        {
            if(is_mask_valid(_Mask))
            {
                initialize(true, 32, 0, uint.MaxValue & _Mask);
            }
            else if(is_block_mask_valid(_StartBit, _Length))
            {
                int Start = (int)(_StartBit % 32);
                // C# masks uint shift counts to five bits, so 1u << 32 would be 1. Lengths of 32
                // or more therefore take all ones directly. For StartBit 8 and Length 8 the mask
                // is 0xFF00.
                initialize(true, _Length, Start, uint.MaxValue & (((_Length >= 32) ? uint.MaxValue : ((1u << ((int)_Length)) - 1u)) << Start));
            }
            else if(is_limited_width(32, _ItemWidth))
            {
                initialize(true, _ItemWidth, 0, uint.MaxValue & ((1u << ((int)_ItemWidth)) - 1u));
            }
            else
            {
                initialize(false, 32, 0, uint.MaxValue);
            }
        }
    }
}
