/*
 * Turns an integer into the ordered audio keys that speak it, splitting it into a thousands count,
 * a hundreds digit and a tens-and-units value. Unlike the other managers, it always speaks the
 * thousands count, one included, and ends that part with the fixed THOUSAND key. It also puts the
 * AND key before every non-zero tens-and-units value.
 */
using System.Collections.Generic;
using Core.TranslationModule.Components;
using Utils;

namespace Core.TranslationModule.NumberSoundManagers
{
    public class EngNumberSoundManager : NumberSoundManager
    {
        #region Constants
        private const string AND = "S6";
        private const string THOUSAND = "S3177";

        #endregion
        #region API

        protected override List<string> GetDecodedNumberAudioKeysFromNumber(int number)
        {
            List<string> audioKeys = new List<string>();



            // Values outside 0 to 999999 fail IsValidNumber and yield an empty list.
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

                            // A count above 100 reads as hundreds, AND, then tens-and-units, e.g.
                            // 245 gives the keys for 200, AND and 45 before THOUSAND.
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

                                audioKeys.Add(AND);

                                //Handle tens
                                audioKeys.Add(TextTranslator.AddNumberPrefix(thousandTensAndUnits));
                            }
                        }
                        else 
                        {
                            // Counts from 1 to 100 take one key, so a count of 1 is spoken as the
                            // key for 1 followed by THOUSAND.
                            audioKeys.Add(thousands);
                        }
                        audioKeys.Add(THOUSAND);

                    }

                    //Logic to get hundreds
                    if (numberDecomposition._hundreds != 0)
                    {
                        // The digit is scaled to a round hundred, e.g. 3 gives the key for 300.
                        string hundreds = TextTranslator.AddNumberPrefix(numberDecomposition._hundreds * 100);
                        audioKeys.Add(hundreds);
                    }

                    int tensAndUnits = (numberDecomposition._tens * 10) + numberDecomposition._units;
                    if (tensAndUnits != 0)
                    {

                        // AND precedes tens and units even without hundreds, e.g. thousands 3,
                        // hundreds 0, tens 0, units 7 gives key 3, THOUSAND, AND, key 7.
                        audioKeys.Add(AND);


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
