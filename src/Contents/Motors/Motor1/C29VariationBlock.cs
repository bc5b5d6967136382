/*
 * Builds a four-choice silhouette puzzle for variation "226". A randomly chosen shape from the
 * silhouette category is shown in black in the shared image container. The same shape is placed on
 * one random answer slot, and three other shapes from the category fill the remaining slots. The
 * returned statement marks one slot correct and two as discards. ResetStatement re-enables the
 * buttons before running the base reset.
 */
namespace Contents.Motors.Motor1
{
    public class C29VariationBlock : VariationBlockM1
    {
        protected override Motor1Controller.Statement GenerateVariation(string variationId)
        {
            Motor1Controller.Statement statement = new Motor1Controller.Statement();
            switch (variationId)
            {
                case "226":
                    // Chooses which of the four answer slots (0 to 3, since the integer upper
                    // bound is exclusive) gets the shape shown in the container.
                    int randomSilueta = UnityEngine.Random.Range(0, 4);
                    var SilueteCategory = Dependencies.ImageGenerator.GetAllPicturesFromCategory(ImageAttributes.Category.Formes_Siluetes);
                    int sharedImage = UnityEngine.Random.Range(0, SilueteCategory.Length);

                    // The container is tinted black, so the player sees the shape only as a
                    // silhouette. Its sprite comes from the picture's _text asset, while the
                    // answer buttons load the _imageName asset.
                    Dependencies.Resources.ImageVariationContainer.gameObject.SetActive(true);
                    Dependencies.Resources.ImageVariationContainer.color = UnityEngine.Color.black;
                    Dependencies.Resources.ImageVariationContainer.sprite = Dependencies.ImageGenerator.LoadAssetSync(SilueteCategory[sharedImage]._text);

                    int[] indexs = new int[3];
                    // Distractors are taken by walking forward from a random start, wrapping at
                    // the end of the category and skipping sharedImage. For example, with 5
                    // pictures, sharedImage 2 and a start of 1, the walk gives 2 (skipped) then 3,
                    // 4, and 0.
                    int funcIndexs = UnityEngine.Random.Range(0, SilueteCategory.Length);

                    // The walk never goes back, so the three distractors differ from each other
                    // only when the category has at least four pictures.
                    for (int j = 0; j < indexs.Length; j++)
                    {
                        funcIndexs++;
                        if (funcIndexs >= SilueteCategory.Length)
                        {
                            funcIndexs = 0;
                        }

                        indexs[j] = funcIndexs;
                        while (indexs[j] == sharedImage)
                        {
                            funcIndexs++;
                            if (funcIndexs >= SilueteCategory.Length)
                            {
                                funcIndexs = 0;
                            }
                            indexs[j] = funcIndexs;
                        }
                    }

                    // Each case puts sharedImage on the chosen slot and fills the others with
                    // indexs in order. It then sets one _OPxCorrecta flag and two _OPxEsDescarta
                    // flags.
                    switch (randomSilueta)
                    {
                        case 0:
                            statement._OP1Imatge = Dependencies.ImageGenerator.LoadAssetSync(SilueteCategory[sharedImage]._imageName);
                            statement._OP2Imatge = Dependencies.ImageGenerator.LoadAssetSync(SilueteCategory[indexs[0]]._imageName);
                            statement._OP3Imatge = Dependencies.ImageGenerator.LoadAssetSync(SilueteCategory[indexs[1]]._imageName);
                            statement._OP4Imatge = Dependencies.ImageGenerator.LoadAssetSync(SilueteCategory[indexs[2]]._imageName);

                            statement._OP1Correcta = true;
                            statement._OP2EsDescarta = true;
                            statement._OP3EsDescarta = true;
                            break;
                        case 1:
                            statement._OP1Imatge = Dependencies.ImageGenerator.LoadAssetSync(SilueteCategory[indexs[0]]._imageName);
                            statement._OP2Imatge = Dependencies.ImageGenerator.LoadAssetSync(SilueteCategory[sharedImage]._imageName);
                            statement._OP3Imatge = Dependencies.ImageGenerator.LoadAssetSync(SilueteCategory[indexs[1]]._imageName);
                            statement._OP4Imatge = Dependencies.ImageGenerator.LoadAssetSync(SilueteCategory[indexs[2]]._imageName);

                            statement._OP1EsDescarta = true;
                            statement._OP2Correcta = true;
                            statement._OP3EsDescarta = true;
                            break;
                        case 2:
                            statement._OP1Imatge = Dependencies.ImageGenerator.LoadAssetSync(SilueteCategory[indexs[0]]._imageName);
                            statement._OP2Imatge = Dependencies.ImageGenerator.LoadAssetSync(SilueteCategory[indexs[1]]._imageName);
                            statement._OP3Imatge = Dependencies.ImageGenerator.LoadAssetSync(SilueteCategory[sharedImage]._imageName);
                            statement._OP4Imatge = Dependencies.ImageGenerator.LoadAssetSync(SilueteCategory[indexs[2]]._imageName);

                            statement._OP3Correcta = true;
                            statement._OP2EsDescarta = true;
                            statement._OP4EsDescarta = true;
                            break;
                        case 3:
                            statement._OP1Imatge = Dependencies.ImageGenerator.LoadAssetSync(SilueteCategory[indexs[0]]._imageName);
                            statement._OP2Imatge = Dependencies.ImageGenerator.LoadAssetSync(SilueteCategory[indexs[1]]._imageName);
                            statement._OP3Imatge = Dependencies.ImageGenerator.LoadAssetSync(SilueteCategory[indexs[2]]._imageName);
                            statement._OP4Imatge = Dependencies.ImageGenerator.LoadAssetSync(SilueteCategory[sharedImage]._imageName);

                            statement._OP4Correcta = true;
                            statement._OP2EsDescarta = true;
                            statement._OP3EsDescarta = true;
                            break;
                    }

                    // Gives each of the four button images a random fully saturated colour, with
                    // brightness between 0.5 and 1.
                    for (int j = 0; j < 4; j++)
                    {
                        Dependencies.Resources.ButtonComponents[j].LittleImage.color = UnityEngine.Random.ColorHSV(0, 1, 1, 1, 0.5f, 1);
                    }

                    Dependencies.MotorController.SetStatementText("S962");
                    break;
            }

            return statement;
        }

        public override void ResetStatement()
        {
            // Re-enables the answer buttons before the shared reset logic runs.
            Dependencies.MotorController.AllButtonsActivated();
            base.ResetStatement();
        }
    }
}
