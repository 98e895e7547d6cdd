/*
 * Builds the register mask for a layout item. create picks the 8-, 16-, 32- or 64-bit subclass
 * from the item's Width. Each subclass constructor then tests Mask, StartBit/Length and Width with
 * the three helpers here, in that order of priority. A MaxValue in Mask, StartBit or Length marks
 * that field as not given.
 */
using CpuWin.LayoutFile;
using UDENetLib.NetViewSrv;
////

namespace CpuWin.CpuViewModel
{
    public class ItemRegisterMaskBase: RegisterMask
    {
        /////////////////////////////////////////////
        public static RegisterMask create(Item NewItem)
        {
            ////////////
            // Everything with same with, do not allow to cross byte boundaries
            switch(NewItem.Width)
            {
            // Widths 1 to 4 and 8 all share the 8-bit register.
            case 1:
            case 2:
            case 3:
            case 4:
            case 8:
                return new ItemRegisterMask8(NewItem.Width, NewItem.StartBit, NewItem.Length, NewItem.Mask);
            case 16:
                return new ItemRegisterMask16(NewItem.Width, NewItem.StartBit, NewItem.Length, NewItem.Mask);
            case 32:
                return new ItemRegisterMask32(NewItem.Width, NewItem.StartBit, NewItem.Length, NewItem.Mask);
            case 64:
            // 48 uses the 64-bit mask, whose width test keeps only the low 48 bits.
            case 48:
                return new ItemRegisterMask64(NewItem.Width, NewItem.StartBit, NewItem.Length, NewItem.Mask);
            // Other widths, such as 24 or 0, get a plain RegisterMask built by its own default
            // constructor.
            default:
                break;
            }
            ////////////
            return new RegisterMask();
        }
        ////

        /////////////////////////////////////////////
        protected bool is_mask_valid(ulong _Mask)
        {
            // ulong.MaxValue means no explicit mask. Every other value, including 0, counts as
            // given.
            return !(ulong.MaxValue == _Mask);
        }

        /////////////////////////////////////////////
        protected bool is_block_mask_valid(uint _StartBit, uint _Length)
        {
            // If either StartBit or Length is uint.MaxValue, the block description is skipped.
            return (!(uint.MaxValue == _StartBit) && !(uint.MaxValue == _Length));
        }

        /////////////////////////////////////////////
        protected bool is_limited_width(uint _RegisterWidth, uint _ItemWidth)
        {
            // An item as wide as the register is not limited, so the caller falls through to the
            // full-width mask.
            return (_RegisterWidth > _ItemWidth);
        }
        ////
    }
}
