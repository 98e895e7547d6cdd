/*
 * Builds a 16-bit mask from a layout item. It prefers an explicit Mask, then a StartBit/Length
 * block, then an item width below 16, and uses the full 16 bits with false otherwise.
 */
namespace CpuWin.CpuViewModel
{
    //############################################################
    public class ItemRegisterMask16: ItemRegisterMaskBase
    {
        public ItemRegisterMask16(uint _ItemWidth, uint _StartBit, uint _Length, ulong _Mask)
        {
            if(is_mask_valid(_Mask))
            {
                initialize(true, 16, 0, ushort.MaxValue & _Mask);
            }
            else if(is_block_mask_valid(_StartBit, _Length))
            {
                // The start bit wraps into the register. For StartBit 20 and Length 4, Start is 4
                // and the mask is 0x00F0.
                int Start = (int)(_StartBit % 16);
                initialize(true, _Length, Start, ushort.MaxValue & (((1u << ((int)_Length)) - 1u) << Start));
            }
            else if(is_limited_width(16, _ItemWidth))
            {
                // For example, width 12 gives (1 << 12) - 1 = 0x0FFF.
                initialize(true, _ItemWidth, 0, ushort.MaxValue & ((1u << ((int)_ItemWidth)) - 1u));
            }
            else
            {
                initialize(false, 16, 0, ushort.MaxValue);
            }
        }
    }
}
