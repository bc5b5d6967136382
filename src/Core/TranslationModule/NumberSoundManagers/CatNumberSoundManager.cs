/*
 * Turns an integer into the ordered audio keys that speak it, taking one key per part from
 * TextTranslator.AddNumberPrefix. The number is split into a thousands count, a hundreds digit and
 * a tens-and-units value. The base class calls it for the whole part of a number key and for each
 * decimal digit. A thousands count of one is left unspoken.
 */
using System.Collections.Generic;
using Core.TranslationModule.Components;
using Utils;

namespace Core.TranslationModule.NumberSoundManagers
{
    public class CatNumberSoundManager : NumberSoundManager
    {
        protected override List<string> GetDecodedNumberAudioKeysFromNumber(int number)
        {
            List<string> audioKeys = new List<string>();



            // Values outside 0 to 999999 fail IsValidNumber and give an empty list.
            if (IsValidNumber(number))
            {

                if (number < 100)
                {
                    // Values below 100 need one key each, e.g. 47 gives only the key for 47.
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
                            // A count above 100 is read like a three-digit number, e.g. 245
                            // (hundreds 2, tens 4, units 5) gives the keys for 200 and 45 before
                            // the 1000 key.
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
                                //Handle tens
                                audioKeys.Add(TextTranslator.AddNumberPrefix(thousandTensAndUnits));
                            }


                        }
                        else if (numberDecomposition._thousands != 1)
                        {
                            // Counts from 2 to 100 take one key. A count of 1 adds none, so it is
                            // spoken as the 1000 key alone.
                            audioKeys.Add(thousands);
                        }


                        audioKeys.Add(TextTranslator.AddNumberPrefix(1000));


                    }

                    //Logic to get hundreds
                    if (numberDecomposition._hundreds != 0)
                    {
                        string hundreds = TextTranslator.AddNumberPrefix(numberDecomposition._hundreds * 100);
                        audioKeys.Add(hundreds);
                    }

                    // Tens and units form one value below 100, read with one key, and nothing is
                    // added when it is zero.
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

    }

}
