/*
 * Builds a 64-bit mask, which create also uses for 48-bit items. Priority is explicit Mask, then
 * StartBit/Length block, then a width below 64, then the full mask with false.
 */
namespace CpuWin.CpuViewModel
{
    //############################################################
    public class ItemRegisterMask64: ItemRegisterMaskBase
    {
        public ItemRegisterMask64(uint _ItemWidth, uint _StartBit, uint _Length, ulong _Mask)
        {
            if(is_mask_valid(_Mask))
            {
                initialize(true, 64, 0, ulong.MaxValue & _Mask);
            }
            else if(is_block_mask_valid(_StartBit, _Length))
            {
                int Start = (int)(_StartBit % 64);
                // Lengths of 64 or more take all ones, because a ulong shift by 64 wraps to 0. For
                // StartBit 40 and Length 16 the mask is 0x00FFFF0000000000.
                initialize(true, _Length, Start, (ulong.MaxValue & ((_Length >= 64) ? ulong.MaxValue : ((1UL << ((int)_Length)) - 1UL))) << Start);
            }
            else if(is_limited_width(64, _ItemWidth))
            {
                // A 48-bit item reaches this branch and gets (1UL << 48) - 1 = 0x0000FFFFFFFFFFFF.
                initialize(true, _ItemWidth, 0, (ulong.MaxValue & ((1UL << ((int)_ItemWidth))-1UL)));
            }
            else
            {
                initialize(false, 64, 0, (ulong.MaxValue));
            }
        }
    }
}
