using System.Collections.Generic;

namespace Core.TranslationModule.NumberSoundManagers
{
    /// <summary>
    /// Abstract class that will implmenet, calculus and list of keys to build the sound clip for number
    /// Handles number from [0 to less than 1.000.000]
    /// </summary>
    public abstract class NumberSoundManager
    {
        #region Constants
        /// <summary>
        /// Exclusive upper bound. Valid numbers are 0 to 999999.
        /// </summary>
        protected const int MAX_IMPLEMENTED_NUMBER = 1000000;
        #endregion
        /// <summary>
        /// Returns the audio keys to build number
        /// </summary>
        protected abstract List<string> GetDecodedNumberAudioKeysFromNumber(int number);

        /// <summary>
        /// The key must contain an 'N'. The text after it is the integer part, optionally followed
        /// by the culture decimal separator and the decimals. Null keys or keys of one character
        /// give an empty list.
        /// </summary>
        public List<string> GetDecodedNumberAudioKeysFromNumberKey(string numberKey) 
        {
            List<string> audioKeys = new List<string>();

            if (numberKey == null || numberKey.Length <= 1)
            {
                return audioKeys;
            }


            string[] decomposedNumberKey = RemovePrefixFromKey(numberKey);

            if (!int.TryParse(decomposedNumberKey[0], out int number)) 
            {
                return audioKeys;
            }


            // Out-of-range numbers add no keys, but decimals are still read.
            audioKeys.AddRange(GetDecodedNumberAudioKeysFromNumber(number));

            if (decomposedNumberKey.Length > 1)
            {
                // The separator key is added even when the decimal part does not parse.
                audioKeys.Add(Definitions.Languages.DECIMAL_SEPARATOR_AUDIO_KEY);

                if (int.TryParse(decomposedNumberKey[1], out int decimals))
                {
                    audioKeys.AddRange(GetDecodedDecimalAudioKeyFromString(decomposedNumberKey[1]));
                }
            }

            return audioKeys;


        }

        private string[] RemovePrefixFromKey(string numberKey) 
        {
            // Only the text between the first and second 'N' is kept. A key without 'N' makes
            // index 1 throw.
            numberKey = numberKey.Split("N"[0])[1];
            return numberKey.Split(Definitions.Languages.CULTURE_DECIMAL_SEPARATOR_CHAR);
        }

        protected bool IsValidNumber(int number) 
        {
            return number < MAX_IMPLEMENTED_NUMBER && number > -1;
        }

        /// <summary>
        /// Same as mentioned before, but applied for decimals, read digit by digit
        /// </summary>
        protected virtual List<string> GetDecodedDecimalAudioKeyFromString(string number) 
        {
            if (string.IsNullOrEmpty(number))
            {
                return new List<string>();
            }

            int firstNumber = int.Parse(number[0].ToString());
            List<string> decodedKeys = GetDecodedNumberAudioKeysFromNumber(firstNumber);

            //Get next number string
            string nextNumber = number.Length > 1 ? number.Substring(1, number.Length - 1) : string.Empty;
            decodedKeys.AddRange(GetDecodedDecimalAudioKeyFromString(nextNumber));


            return decodedKeys;

        }
    }
}
