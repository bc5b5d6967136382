/*
 * Turns an integer into the ordered audio keys that speak it, taking one key per part from
 * TextTranslator.AddNumberPrefix. The number is split into a thousands count, a hundreds digit and
 * a tens-and-units value. A hundreds digit of one followed by non-zero tens or units is spoken
 * with SPECIAL_ONE_HUNDRED_KEY instead of the key for 100. This applies both in the number and
 * inside a thousands count above 100. A thousands count of one is left unspoken.
 */
using System.Collections.Generic;
using Core.TranslationModule.Components;
using Utils;

namespace Core.TranslationModule.NumberSoundManagers
{
    public class EspNumberSoundManager : NumberSoundManager
    {
        #region Constants
        private const string SPECIAL_ONE_HUNDRED_KEY = "S3836";
        #endregion
        #region API
        protected override List<string> GetDecodedNumberAudioKeysFromNumber(int number)
        {
            List<string> audioKeys = new List<string>();



            // Values outside 0 to 999999 fail IsValidNumber and give an empty list.
            if (IsValidNumber(number))
            {

                if (number < 100)
                {
                    audioKeys.Add(TextTranslator.AddNumberPrefix(number));
                }
                else
                {

                    //Need to decompose the number
                    UtilFunctions.NumberDecomposition numberDecomposition = UtilFunctions.DecomposeNumber(number);

                    //Logic to get thousands 
                    if (numberDecomposition._thousands != 0)
                    {

                        string thousands = TextTranslator.AddNumberPrefix(numberDecomposition._thousands);
                        //We need to check if the thousands are > 100
                        if (numberDecomposition._thousands > 100)
                        {

                            UtilFunctions.NumberDecomposition thousandDecomposition = UtilFunctions.DecomposeNumber(numberDecomposition._thousands);

                            //Logic to get thousands properties
                            if (thousandDecomposition._hundreds != 0)
                            {
                                //Handle hundreds
                                bool isOneHundredException = thousandDecomposition._hundreds == 1 && (thousandDecomposition._tens != 0 || thousandDecomposition._units != 0);
                                // E.g. a count of 150 gives SPECIAL_ONE_HUNDRED_KEY and the key
                                // for 50, then the 1000 key.
                                string hundreds = isOneHundredException ? SPECIAL_ONE_HUNDRED_KEY : TextTranslator.AddNumberPrefix(thousandDecomposition._hundreds * 100);
                                audioKeys.Add(hundreds);
                            }

                            int thousandTensAndUnits = (thousandDecomposition._tens * 10) + thousandDecomposition._units;
                            if (thousandTensAndUnits != 0)
                            {
                                //Handle tens
                                audioKeys.Add(TextTranslator.AddNumberPrefix(thousandTensAndUnits));
                            }
                        }
                        else if (numberDecomposition._thousands != 1) 
                        {
                            audioKeys.Add(thousands);
                        }

                        audioKeys.Add(TextTranslator.AddNumberPrefix(1000));

                    }

                    //Logic to get hundreds
                    if (numberDecomposition._hundreds != 0)
                    {
                        bool isOneHundredException = numberDecomposition._hundreds == 1 && (numberDecomposition._tens != 0 || numberDecomposition._units != 0);
                        // Hundreds 1 with tens 0 and units 0 uses the key for 100. Hundreds 1 with
                        // units 5 gives SPECIAL_ONE_HUNDRED_KEY, then the key for 5.
                        string hundreds = isOneHundredException ? SPECIAL_ONE_HUNDRED_KEY : TextTranslator.AddNumberPrefix(numberDecomposition._hundreds * 100);
                        audioKeys.Add(hundreds);
                    }

                    // Tens and units form one value below 100, read with one key and skipped when
                    // zero.
                    int tensAndUnits = (numberDecomposition._tens * 10) + numberDecomposition._units;
                    if (tensAndUnits != 0)
                    {
                        string tens = TextTranslator.AddNumberPrefix(tensAndUnits);
                        audioKeys.Add(tens);
                    }

                }

            }

            return audioKeys;


        }
        #endregion
    }
}
