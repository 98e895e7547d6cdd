/*
 * Validates text typed into a bound field as a number. Validate trims the input and calls
 * validate, which rejects null or empty text and then runs manual_validation. manual_validation
 * walks the upper-cased characters through a small EMode state machine and throws one of the
 * nested exception types at the first bad character. Validate turns that exception's message into
 * a failed ValidationResult. The accepted forms are decimal, signed decimal, octal with a leading
 * 0, binary with 0b, hexadecimal with 0x, and float with a dot and/or exponent. regexp_validation
 * and the Regex fields form a second, pattern-based check.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Controls;

namespace CpuWin.Converter
{
    /////////////////////////////////////////////
    // Checks if the given string is numeric.
    internal class NumericValidationRule: ValidationRule
    {
        private const bool m_EvaluateManually = true;

        /////////////////////////////////////////////
        public NumericValidationRule()
        : base()
        {
        }

        /////////////////////////////////////////////
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            try
            {
                // A value that is not a string becomes null here and is reported as EmptyInput.
                validate((value as string)?.Trim());
            }
            catch (Exception ex)
            {
                // The message becomes the error content shown by WPF, for example "Invalid
                // character in input "09" at position 1.".
                return new ValidationResult(false, ex.Message);
            }
            return ValidationResult.ValidResult;
        }

        /////////////////////////////////////////////
        private static void validate(string Value)
        {
            if (string.IsNullOrEmpty(Value))
            {
                throw new EmptyInput();
            }
            // The manual parser decides the result. regexp_validation is not called here.
            manual_validation(Value.Trim());
        }

        /////////////////////////////////////////////
        private static void regexp_validation(string Value)
        {
            // Tries the patterns in this order and accepts on the first match. Only when all five
            // fail does it throw InvalidInput.
            if (DecimalRule.IsMatch(Value))
            {
                return;
            }
            if (HexaDecimalRule.IsMatch(Value))
            {
                return;
            }
            if (FloatRule.IsMatch(Value))
            {
                return;
            }
            if (BinaryRule.IsMatch(Value))
            {
                return;
            }
            if (OctalRule.IsMatch(Value))
            {
                return;
            }
            throw new InvalidInput(Value);
        }

        /// <summary>
        /// Start holds until a character fixes the notation. The other modes then decide which
        /// later characters are allowed, and Float is also entered through an exponent.
        /// </summary>
        protected enum EMode { Start, Binary, Octal, Decimal, SignedDecimal, HexaDecimal, Float };

        /////////////////////////////////////////////
        private static void manual_validation(string Value)
        {
            EMode Mode = EMode.Start;
            // SeenZero is only set while still in Start, so it records a leading zero that may
            // turn into a 0x, 0b, 0E or octal prefix.
            bool SeenZero = false;
            // FloatCount counts dots and SignCount counts '+' and '-' over the whole input. Pos
            // always equals i and is the position reported in errors.
            uint FloatCount = 0;
            uint SignCount = 0;
            uint Pos = 0;
            // Upper-casing lets lowercase prefixes and exponents such as "0x1f" or "1e5" match the
            // cases below, while messages still quote the original Value.
            string Val = Value.ToUpperInvariant();
            for (int i = 0; i < Val.Length; i++)
            {
                switch (Val[i])
                {
                    /////
                    case '0':
                        // Leading 0 could either be a decimal or a number in an octal, hexa or binary representation
                        if (EMode.Start == Mode)
                        {
                            SeenZero = true;
                        }
                        // Zeros are valid in every mode once the notation is fixed, as in "0x00"
                        // or "1.0".
                        break;

                    /////
                    case '1':
                        if (EMode.Start == Mode)
                        {
                            // A zero seen earlier but not at position 0 alone means several
                            // leading zeros, as in "001". The mode then stays Start and the input
                            // is accepted.
                            if (SeenZero)
                            {
                                if (1 == Pos) // Octal when second character
                                {
                                    Mode = EMode.Octal;
                                }
                            }
                            else
                            {
                                Mode = EMode.Decimal;
                            }
                        }
                        break;

                    /////
                    case '2':
                    case '3':
                    case '4':
                    case '5':
                    case '6':
                    case '7':
                        if (EMode.Start == Mode)
                        {
                            if (SeenZero)
                            {
                                if (1 == Pos) // Octal when second character
                                {
                                    Mode = EMode.Octal;
                                }
                            }
                            else
                            {
                                Mode = EMode.Decimal;
                            }
                        }
                        else
                        {
                            // Outside Start only binary forbids 2 to 7. For example, "0b12" fails
                            // at position 3.
                            reject_modes(Mode, Value, Pos, EMode.Binary);
                        }
                        break;

                    /////
                    case '8':
                    case '9':
                        if (EMode.Start == Mode)
                        {
                            if (SeenZero)
                            {
                                if (1 == Pos) // Not an octal digit after a leading zero, as in "09"
                                {
                                    throw new InvalidCharacterAtPosition(Value, Pos);
                                }
                            }
                            else
                            {
                                Mode = EMode.Decimal;
                            }
                        }
                        else
                        {
                            // 8 and 9 are not allowed in binary or octal.
                            reject_modes(Mode, Value, Pos, EMode.Binary, EMode.Octal);
                        }
                        break;

                    /////
                    case 'A':
                    case 'C':
                    case 'D':
                    case 'F':  // Cannot be a decimal, binary or octal
                        // In Start mode these letters have no "0x" before them and are rejected.
                        reject_modes(Mode, Value, Pos, EMode.Start, EMode.Binary, EMode.Octal, EMode.Decimal, EMode.SignedDecimal);
                        break;

                    /////
                    case 'B':
                        if (EMode.Start == Mode)
                        {
                            // Only "0b" as the first two characters makes a binary number. "1b" or
                            // "00b" fail at the B.
                            if (SeenZero && 1 == Pos) // binary when second character
                            {
                                Mode = EMode.Binary;
                            }
                            else
                            {
                                throw new InvalidCharacterAtPosition(Value, Pos);
                            }
                        }
                        else
                        {
                            reject_modes(Mode, Value, Pos, EMode.Binary, EMode.Octal, EMode.Decimal, EMode.SignedDecimal);
                        }
                        break;

                    /////
                    case 'X':
                        if (EMode.Start == Mode)
                        {
                            if (SeenZero && 1 == Pos) // Hexadecimal when second character
                            {
                                Mode = EMode.HexaDecimal;
                            }
                            else
                            {
                                throw new InvalidCharacterAtPosition(Value, Pos);
                            }
                        }
                        else
                        {
                            // X is valid only as the second character after a leading zero, so
                            // "0x0x" fails at position 3.
                            throw new InvalidCharacterAtPosition(Value, Pos);
                        }
                        break;

                    /////
                    case 'E':
                        switch (Mode)
                        {
                            // "0E" starts the exponent of a float with zero mantissa.
                            case EMode.Start:
                                if (SeenZero && 1 == Pos)
                                {
                                    Mode = EMode.Float;
                                }
                                else
                                {
                                    throw new InvalidCharacterAtPosition(Value, Pos);
                                }
                                break;

                            case EMode.SignedDecimal:
                            case EMode.Decimal:
                                // An exponent moves a decimal to Float.
                                Mode = EMode.Float;
                                break;

                            default:
                                // In HexaDecimal mode E is a digit and passes this check. In Float
                                // mode a first exponent passes, because IndexOf finds this same E
                                // at i.
                                reject_modes(Mode, Value, Pos, EMode.Binary, EMode.Octal);
                                // A float takes one exponent, so an earlier E makes this one an error.
                                if (EMode.Float == Mode && Val.IndexOf('E') < i)
                                {
                                    throw new InvalidCharacterAtPosition(Value, Pos);
                                }
                                break;
                        }
                        break;


                    /////
                    case '.':
                        FloatCount++;
                        switch (Mode)
                        {
                            case EMode.Start:
                                // A dot at position 0 (".5") or right after a single leading zero
                                // ("0.5") starts a float. "00.5" fails at position 2.
                                if (1 >= Pos)
                                {
                                    Mode = EMode.Float;
                                }
                                else
                                {
                                    throw new InvalidCharacterAtPosition(Value, Pos);
                                }
                                break;

                            case EMode.SignedDecimal:
                            case EMode.Decimal:
                                // FloatCount counts dots, so a second dot in decimal is an error.
                                // In Float mode, after a dot or an exponent, the default case
                                // rejects any further dot.
                                if (2 <= FloatCount)
                                {
                                    throw new InvalidCharacterAtPosition(Value, Pos);
                                }
                                Mode = EMode.Float;
                                break;

                            default:
                                // A dot in Float mode fails, so "1.2.3" is rejected at position 3
                                // and "1e2.5" at position 3.
                                reject_modes(Mode, Value, Pos, EMode.Binary, EMode.Octal, EMode.HexaDecimal, EMode.Float);
                                break;
                        }
                        break;


                    /////
                    case '+':
                    case '-':
                        // Tracing "-1.5e+3": '-' gives SignedDecimal, the dot gives Float, E is
                        // the first exponent, and '+' is the second sign and follows E, so the
                        // input is valid.
                        SignCount++;
                        if (EMode.Start == Mode)
                        {
                            // A sign only at position 0 makes the number signed. Later signs are
                            // checked against SignCount, the character before them and the mode.
                            if (0 == Pos)
                            {
                                Mode = EMode.SignedDecimal;
                            }
                            else
                            {
                                throw new InvalidCharacterAtPosition(Value, Pos);
                            }
                        }
                        else
                        {
                            // Up to two signs are allowed, one leading and one in the exponent,
                            // such as "-1e-5", so a later sign must follow the exponent letter.
                            if (3 <= SignCount || 'E' != Val[i - 1])
                            {
                                throw new InvalidCharacterAtPosition(Value, Pos);
                            }
                            reject_modes(Mode, Value, Pos, EMode.Binary, EMode.Octal, EMode.HexaDecimal);
                        }
                        break;

                    /////
                    default:
                        throw new InvalidCharacterAtPosition(Value, Pos);
                }
                Pos++;
            }
            // A sign or a dot alone holds no digit and is no number.
            if (Val.IndexOfAny("0123456789".ToCharArray()) < 0)
            {
                // "-" or "." pass the loop but are rejected here, while "0x" holds a digit and
                // passes.
                throw new InvalidInput(Value);
            }
        }

        /////////////////////////////////////////////
        private static void reject_modes(EMode CurrentMode, string Value, uint Position, params EMode[] ModesToReject)
        {
            // Returns normally, so the character is accepted, unless the current mode is one of
            // those listed.
            foreach (var m in ModesToReject)
            {
                if (CurrentMode == m)
                {
                    throw new InvalidCharacterAtPosition(Value, Position);
                }
            }
        }

        /// <summary>
        /// These patterns are used only by regexp_validation.
        /// </summary>
        static Regex DecimalRule = new Regex(@"^[+-]?(0|[1-9]\d*)$");
        /// <summary>
        /// Both prefix patterns ignore case, while OctalRule and DecimalRule contain no letters.
        /// </summary>
        static Regex HexaDecimalRule = new Regex(@"^0x[0-9a-f]*$", RegexOptions.IgnoreCase);
        static Regex BinaryRule = new Regex(@"^0b[0-1]*$", RegexOptions.IgnoreCase);
        static Regex OctalRule = new Regex(@"^0[0-7]*$");
        static Regex FloatRule = new Regex(@"^[+-]?(0|[1-9]\d*)?(\.\d+)?(e[+-]?(0|[1-9]\d*))?$", RegexOptions.IgnoreCase);

        /// <summary>
        /// Position is the zero-based index of the bad character in the trimmed input.
        /// </summary>
        protected class InvalidCharacterAtPosition: System.Exception
        {
            public InvalidCharacterAtPosition(string Value, uint Position)
            : base("Invalid character in input \"" + Value + "\" at position " + Position.ToString() + ".")
            {
                this.Position = Position;
            }
            public uint Position { get; }
        }
        protected class EmptyInput: System.Exception
        {
            public EmptyInput()
            : base("No input provided.")
            {
            }
        }
        protected class InvalidInput: System.Exception
        {
            public InvalidInput(string Value)
            : base("Input \"" + Value + "\" does not match any known numerical formats.")
            {
            }
        }
    }
}
