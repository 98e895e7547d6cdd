/*
 * Builds an 8-bit mask for items up to a byte wide. Priority is explicit Mask, then
 * StartBit/Length block, then a width below 8, then the full byte with false.
 */
namespace CpuWin.CpuViewModel
{
    //############################################################
    public class ItemRegisterMask8: ItemRegisterMaskBase
    {
        public ItemRegisterMask8(uint _ItemWidth, uint _StartBit, uint _Length, ulong _Mask)
        {
            if(is_mask_valid(_Mask))
            {
                // Any Mask other than the all-ones sentinel, 0 included, is used as given and cut
                // to the low 8 bits.
                initialize(true, 8, 0, byte.MaxValue & _Mask);
            }
            else if(is_block_mask_valid(_StartBit, _Length))
            {
                int Start = (int)(_StartBit % 8);
                // For StartBit 10 and Length 3, Start is 2 and the mask is 0b111 << 2 = 0x1C.
                initialize(true, _Length, Start, byte.MaxValue & (((1u << ((int)_Length)) - 1u) << Start));
            }
            else if(is_limited_width(8, _ItemWidth))
            {
                // Width 3 gives 0x07. Width 8 is not below 8 and falls to the full-byte case.
                initialize(true, _ItemWidth, 0, byte.MaxValue & ((1u << ((int)_ItemWidth)) - 1u));
            }
            else
            {
                initialize(false, 8, 0, byte.MaxValue);
            }
        }
    }
}
