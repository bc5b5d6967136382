/*
 * Turns an integer into the ordered audio keys that speak it, taking one key per part from
 * TextTranslator.AddNumberPrefix. The number is split into a thousands count, a hundreds digit and
 * a tens-and-units value. The thousands part ends with EHUN, and a count of one is left unspoken.
 * ETA joins parts: it goes before each non-zero tens-and-units value and before a round hundreds
 * part that follows a thousands part.
 */
using System.Collections.Generic;
using Core.TranslationModule.Components;
using Utils;

namespace Core.TranslationModule.NumberSoundManagers
{
    public class EusNumberSoundManager : NumberSoundManager
    {
        #region Constants
        private const string ETA = "S6";
        private const string EHUN = "S3177";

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
                                string hundreds = TextTranslator.AddNumberPrefix(thousandDecomposition._hundreds * 100);
                                audioKeys.Add(hundreds);
                            }

                            int thousandTensAndUnits = (thousandDecomposition._tens * 10) + thousandDecomposition._units;
                            if (thousandTensAndUnits != 0)
                            {
                                // Inside a count above 100, e.g. 245 gives the key for 200, ETA,
                                // the key for 45, then EHUN.
                                audioKeys.Add(ETA);

                                //Handle tens
                                audioKeys.Add(TextTranslator.AddNumberPrefix(thousandTensAndUnits));
                            }

                        }
                        else if (numberDecomposition._thousands != 1) 
                        {
                            // Counts from 2 to 100 take one key. A count of 1 adds none, so it is
                            // spoken as EHUN alone.
                            audioKeys.Add(thousands);
                        }


                        audioKeys.Add(EHUN);

                    }

                    //Logic to get hundreds
                    if (numberDecomposition._hundreds != 0)
                    {
                        // The list can only be non-empty here when a thousands part was read. E.g.
                        // thousands 2, hundreds 3, tens 0, units 0 gives key 2, EHUN, ETA, key
                        // 300; with tens 5 instead, ETA moves after the key for 300.
                        if (audioKeys.Count != 0 && numberDecomposition._tens == 0 && numberDecomposition._units == 0) 
                        {
                            audioKeys.Add(ETA);
                        }
                        string hundreds = TextTranslator.AddNumberPrefix(numberDecomposition._hundreds * 100);
                        audioKeys.Add(hundreds);
                    }

                    int tensAndUnits = (numberDecomposition._tens * 10) + numberDecomposition._units;
                    if (tensAndUnits != 0)
                    {

                        // E.g. hundreds 1, tens 2, units 0 gives the key for 100, ETA, the key for
                        // 20.
                        audioKeys.Add(ETA);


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
