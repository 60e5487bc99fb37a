/*
 * Normalizes and checks the "0x"-prefixed hex ID strings that ReferenceID stores.
 */
namespace ElleLia.Core.Architecture.Data
{
    public static class IDUtils
    {
        public static string GetValidatedHexString(string  p_id)
        {
            string returnedString = string.Empty;

            if (string.IsNullOrEmpty(p_id)) 
            {
                return returnedString;
            }

            p_id = p_id.Trim();
            // Only a lowercase "0x" prefix is skipped; in "0X12" the '0' is kept and the 'X'
            // dropped, giving "0x012".
            int index = (p_id.Length >= 2 && p_id[0] == '0' && p_id[1] == 'x') ? 2 : 0;
            
            // Every non-hex character is dropped, so " 0xab-12 " becomes "0xAB12", and text with
            // no hex digits becomes "0x".
            for (int i = index; i < p_id.Length; i++)
            {
                char c = p_id[i];
                bool isHexDigit = (c >= '0' && c <= '9') || (c >= 'A' && c <= 'F') || (c >= 'a' && c <= 'f') ;
                    
                if(isHexDigit)
                {
                    returnedString += p_id[i];
                }
            }
            
            return $"0x{returnedString.ToUpper()}";
        }

        public static bool IsHexStringValidID(string p_id)
        {
            // Expects at least two characters, since indexes 0 and 1 are read directly; "0x" on
            // its own passes.
            if (p_id[0] != '0' || p_id[1] != 'x')
            {
                return false;
            }

            for (int i = 2; i < p_id.Length; i++)
            {
                char c = p_id[i];
                
                bool isHexDigit = (c >= '0' && c <= '9') || (c >= 'A' && c <= 'F') || (c >= 'a' && c <= 'f') ;
                
                if(!isHexDigit)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
