/*
 * Rounds decimals toward positive or negative infinity at a chosen number of decimal places, by
 * scaling with a power of ten.
 */
using System;

namespace WebCore.Utils
{    
    public static class Rounding
    {        
        public static decimal Up(decimal number, int places)
        {
            var factor = Factor(places);
            number = number * factor;
            // Ceiling goes toward positive infinity: Up(1.234, 2) scales to 123.4, rounds to 124
            // and gives 1.24, while Up(-1.239, 2) gives -1.23.
            number = Math.Ceiling(number);
            number = number / factor;
            return number;
        }

        public static decimal Down(decimal number, int places)
        {
            var factor = Factor(places);
            number = number * factor;
            number = Math.Floor(number);
            number = number / factor;
            return number;
        }

        internal static decimal Factor(int places)
        {
            decimal factor = 1;

            // Negative places round to the left of the decimal point: Factor(-1) is 0.1, so
            // Down(178, -1) goes 17.8, then 17, then 170.
            if (places < 0)
            {
                places = -places;
                
                for (var i = 0; i < places; i++)
                {
                    factor = factor / 10;
                }
            }
            else
            {
                for (var i = 0; i < places; i++)
                {
                    factor = factor * 10;
                }
            }

            return factor;
        }
    }
}
