/*
 * Builds a shape-recognition statement in one of two families. Variations 219–222 show a randomly
 * tinted two-dimensional figure and use its picture integer as the answer. Variations 432–438
 * assemble a list of solid images, pick one not among the last five picks, size it to fit 650
 * units, and answer with its vertex, face or edge count. ResetStatement records the pick in the
 * history only for the solid family, so recent repeats are avoided there alone. Any other
 * variation id returns a statement with no result set.
 */
using System.Collections.Generic;
using Contents.Motors.Commons;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.Motor2
{
    public class C28VariationBlock : M2VariationBlock
    {
        /// <summary>
        /// Recent indices into the solid image list; indices from different variations share this
        /// one queue.
        /// </summary>
        private Queue<int> previousRandom = new Queue<int>();
        private int random;
        /// <summary>
        /// History length; zero until the first solid variation sets it to 5.
        /// </summary>
        private int statementsInQueue;
        /// <summary>
        /// Assigned only in the solid branch, so it holds the last solid variation id seen.
        /// </summary>
        private string variationIdReset;

        protected override Motor2Controller.Statement GenerateVariation(string variation)
        {
            var statement = new Motor2Controller.Statement();
            
            switch(variation)
            {
                case "219":
                case "220":
                case "221":
                case "222":
                {
                    // Six fixed tints; one is chosen at random for the figure.
                    var color = new[]
                                {
                                    new Color32(44, 80, 255, 255),
                                    new Color32(255, 150, 97, 255),
                                    new Color32(63, 239, 67, 255),
                                    new Color32(255, 51, 51, 255),
                                    new Color32(75, 230, 234, 255),
                                    new Color32(255, 114, 216, 255)
                                };
                    Dependencies.Resources.IsTextBox = false;
                    Dependencies.Resources.WhiteBackground.SetActive(false);
                    Dependencies.Resources.CenterImg.color = Dependencies.Resources.TransparentColor;
                    // 221 and 222 use one prompt text and 219 and 220 use the other.
                    if (variation == "221" || variation == "222")
                    {
                        Dependencies.MotorController.SetStatementText("S960");
                    }
                    else
                    {
                        Dependencies.MotorController.SetStatementText("S958");
                    }
                
                    var picture = new ImageAttributes.Picture();
                    
                    // For 219 and 221 the draw repeats until the picture's integer is at most 4,
                    // limiting the answer range; 220 and 222 accept any figure.
                    if (variation == "219" || variation == "221")
                    {
                        do
                        {
                            picture = Dependencies.ImageGenerator.GetPictureByCategory(ImageAttributes.Category.Figuras_Bidimen);
                        } while (picture._integer > 4);
                    }
                    else
                    {
                        picture = picture = Dependencies.ImageGenerator.GetPictureByCategory(ImageAttributes.Category.Figuras_Bidimen);
                    }
                    
                        
                    Dependencies.Resources.AdditionalImage.gameObject.SetActive(true);
                    var img = Dependencies.Resources.AdditionalImage;
                    
                    // The sprite is loaded by the picture's image name and tinted with one of the
                    // six colours.
                    img.sprite = Dependencies.ImageGenerator.LoadAssetSync(picture._imageName);
                    img.color =  color[UnityEngine.Random.Range(0, color.Length)];
                    img.preserveAspect = true;
                    // The answer is the picture's own integer, the same value the 4 limit was
                    // checked against.
                    statement.SetResults(new SingleIntResult(picture._integer));
                    break;
                }
                case "432":
                case "433":
                case "434":
                case "436":
                case "437":
                case "438":
                {
                    variationIdReset = variation;
                    // Sets the history length used by HandleRandomQueue for this family.
                    statementsInQueue = 5;
                    
                    Dependencies.Resources.AdditionalImage.gameObject.SetActive(true);
                    var images = new List<GeometryImageGenerator.GeometryImageType>();
                    // These eight forms are always in the list; later blocks append more for some
                    // variations.
                    var polygonalForms = new[]{
                        "cube",
                        "triangular_prism2",
                        "quadrangular_prism",
                        "quadrangular_prism2",
                        "pentagonal_prism",
                        "quadrangular_pyramid",
                        "hexagonal_pyramid",
                        "heptagonal_pyramid"
                    };
                    for (var i = 0; i < polygonalForms.Length; i++)
                    {
                        images.Add(Dependencies.GeometryImageGenerator.GetImageName(polygonalForms[i]));
                    }
                    // 433 and 437 add two more shapes, giving 10 entries for 433.
                    if (variation == "433" || variation == "437")
                    {
                        var polyhedrons = new[]
                                          {
                                              "sphere",
                                              "cylinder1",
                                          };
                        for (var i = 0; i < polyhedrons.Length; i++)
                        {
                            images.Add(Dependencies.GeometryImageGenerator.GetImageName(polyhedrons[i]));
                        }
                    }
                    // 436, 437 and 438 add three more, giving 11 entries for 436 and 438 and 13
                    // for 437, while 432 and 434 keep 8.
                    if (variation == "436" || variation == "437" || variation == "438")
                    {
                        var pyramid = new[]
                        {
                            "tetrahedron",
                            "octahedron",
                            "dodecahedron"
                        };

                        for (var i = 0; i < pyramid.Length; i++)
                        {
                            images.Add(Dependencies.GeometryImageGenerator.GetImageName(pyramid[i]));
                        }
                    }
                    // Redraws until the index is not among the recent picks in the history queue.
                    do
                    {
                        random = UnityEngine.Random.Range(0, images.Count);
                    } while (previousRandom.Contains(random));
                    Dependencies.Resources.AdditionalImage.sprite = images[random].Image;
                    // The longer side is set to 650 and the shorter side scaled by the aspect
                    // ratio: a 400×200 sprite gives a factor of 0.5 and a size of 650×325.
                    if (images[random].Image.rect.width > images[random].Image.rect.height)
                    {
                        var scaleFactor = images[random].Image.rect.height / images[random].Image.rect.width;
                        Dependencies.Resources.AdditionalImage.rectTransform.sizeDelta = new Vector2(650, 650f  * scaleFactor);
                    }
                    else
                    {
                        var scaleFactor = images[random].Image.rect.width / images[random].Image.rect.height;
                        Dependencies.Resources.AdditionalImage.rectTransform.sizeDelta = new Vector2(650f * scaleFactor, 650);    
                    }
                    // The variation decides both the prompt and which count of the chosen solid is
                    // the answer: vertices for 432 and 436, faces for 433 and 437, edges for 434
                    // and 438.
                    switch (variation)
                    {
                        case "432":
                            Dependencies.MotorController.SetStatementText("S960");
                            statement.SetResults(new SingleIntResult(images[random].Vertices));
                            break;
                        case "433":
                            Dependencies.MotorController.SetStatementText("S3730");
                            statement.SetResults(new SingleIntResult(images[random].Faces));
                            break;
                        case "434":
                            Dependencies.MotorController.SetStatementText("S959");
                            statement.SetResults(new SingleIntResult(images[random].Edges));
                            break;
                        case "436":
                            Dependencies.MotorController.SetStatementText("S960");
                            statement.SetResults(new SingleIntResult(images[random].Vertices));
                            break;
                        case "437":
                            Dependencies.MotorController.SetStatementText("S3730");
                            statement.SetResults(new SingleIntResult(images[random].Faces));
                            break;
                        case "438":
                            Dependencies.MotorController.SetStatementText("S959");
                            statement.SetResults(new SingleIntResult(images[random].Edges));
                            break;
                    }
                    break;
                }
            }
            return statement;
        }

        public override void ResetStatement()
        {
            // Only solid variations update the history; since the id is set only in that branch,
            // it may still hold an earlier solid id.
            switch (variationIdReset)
            {
                case "432":
                case "433":
                case "434":
                case "436":
                case "437":
                case "438":
                {
                    HandleRandomQueue();
                    break;
                }
            }
        }

        private void HandleRandomQueue()
        {
            // Keeps at most statementsInQueue entries: when full, the oldest is dropped before the
            // new pick is added.
            if (previousRandom.Count >= statementsInQueue)
            {
                previousRandom.Dequeue();
                previousRandom.Enqueue(random);
            }
            else
            {
                previousRandom.Enqueue(random);
            }
        }
    }
}
