/*
 * Builds surface-versus-perimeter questions through the SurfaceComparer. Id 490 shows one planar
 * figure and colours two buttons' big images, one with the surface colour and one with the
 * perimeter colour, at random; the surface-coloured button is correct. Id 491 shows a full figure
 * on three buttons: one gets the surface object and is correct, and the other two get NonSurface1
 * as a statement sprite and NonSurface2 as an instantiated object, in random order. Figure picks
 * avoid repeats through a set of drawn indexes that both ids share. Instantiated objects are
 * tracked so ResetStatement can destroy them.
 */
using System.Collections.Generic;
using Contents.Motors.Commons;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.Motor1 {
	public class D52VariationBlock : VariationBlockM1
	{
        //Memory of created objects to destroy them
        private readonly HashSet<GameObject> _complexObjects = new HashSet<GameObject>();
        //Memory for num random
        private readonly HashSet<int> _selectedNumElements = new HashSet<int>();

        #region generateVariation

        protected override Motor1Controller.Statement GenerateVariation(string variation)
        {
            Motor1Controller.Statement statement = new Motor1Controller.Statement();

            // Turns the comparer on for every generated statement, before either id configures it.
            Dependencies.SurfaceComparer.SetStatus(true);

            // Ids other than 490 and 491 return a statement with nothing set.
            if (variation == "490")
            {
                Variation490Logic(statement);
            }
            else if (variation == "491")
            {
                Variation491Logic(statement);
            }

            return statement;
        }
        #region generateVariation utils 490
        private void Variation490Logic(Motor1Controller.Statement statement)
        {
            //Set statement
            Dependencies.MotorController.SetStatementText("S4022");
            //Set configuration sections
            Dependencies.Resources.ButtonComponents[0].BigImage.enabled = true;
            Dependencies.Resources.ButtonComponents[1].BigImage.enabled = true;

            //Set figure sprites from random
            Dependencies.SurfaceComparer.SetSprites(GetRandomPlanarFigure());
            //Set Centering buttons
            Dependencies.MotorController.RecenterButtons2();

            //Set results
            int textShowSide = UnityEngine.Random.Range(0,2);
            switch (textShowSide)
            {
                case 0:
                    statement._OP1Correcta = true;
                    statement._OP1EsDescarta = false;
                    statement._OP2Correcta = false;
                    statement._OP2EsDescarta = true; 
                    Dependencies.Resources.ButtonComponents[0].BigImage.color = Dependencies.SurfaceComparer.SurfaceColor;
                    Dependencies.Resources.ButtonComponents[1].BigImage.color = Dependencies.SurfaceComparer.PerimeterColor;    
                    break;
                
                case 1:
                    statement._OP1Correcta = false;
                    statement._OP1EsDescarta = true;
                    statement._OP2Correcta = true;
                    statement._OP2EsDescarta = false;
                    Dependencies.Resources.ButtonComponents[0].BigImage.color = Dependencies.SurfaceComparer.PerimeterColor;
                    Dependencies.Resources.ButtonComponents[1].BigImage.color = Dependencies.SurfaceComparer.SurfaceColor;
                    break;
            }
        }
        #endregion generateVariation utils 490

        #region generateVariation utils 491
        
        private void Variation491Logic(Motor1Controller.Statement statement)
        {
            //Statement
            Dependencies.MotorController.SetStatementText("S4023");
            
            //Set Centering buttons
            Dependencies.MotorController.RecenterButtons3();
            
            //Get random figure
            SurfaceComparer.SurfaceElement surfaceElement = this.GetRandomSurfaceElement();

            Dependencies.SurfaceComparer.SetSurfaceElementSprite(surfaceElement.Full);
            
            //Set results
            int textShowSide = UnityEngine.Random.Range(0,3);
            switch (textShowSide)
            {
                case 0:
                    statement._OP1Correcta = true;
                    statement._OP1EsDescarta = false;
                    statement._OP2Correcta = false;
                    statement._OP2EsDescarta = true;
                    statement._OP3Correcta = false;
                    statement._OP3EsDescarta = true;
                    
                    this.SetSurfaceGameObject(0, surfaceElement.Surface);
                    
                    // Passes the other two button indexes, which receive the two non-surface
                    // options.
                    this.SetRandomNonSurfaces(statement, 1, 2, surfaceElement);
                    break;

                case 1:
                    statement._OP1Correcta = false;
                    statement._OP1EsDescarta = true;
                    statement._OP2Correcta = true;
                    statement._OP2EsDescarta = false;
                    statement._OP3Correcta = false;
                    statement._OP3EsDescarta = true;
                    
                    this.SetSurfaceGameObject(1, surfaceElement.Surface);
                    
                    this.SetRandomNonSurfaces(statement, 0, 2, surfaceElement);
                    break;
                
                case 2:
                    statement._OP1Correcta = false;
                    statement._OP1EsDescarta = true;
                    statement._OP2Correcta = false;
                    statement._OP2EsDescarta = true;
                    statement._OP3Correcta = true;
                    statement._OP3EsDescarta = false;
                    
                    this.SetSurfaceGameObject(2, surfaceElement.Surface);
                    
                    this.SetRandomNonSurfaces(statement, 0, 1, surfaceElement);
                    break;
            }
        }
        
        #endregion generateVariation utils 491
        #endregion generateVariation
        
        #region Utils
        
        private Sprite GetRandomPlanarFigure()
        {
            int numFigure = this.GetUnrepetitiveRandom(Dependencies.SurfaceComparer.PlanarFigureSprites.Length, this._selectedNumElements);
            return Dependencies.SurfaceComparer.PlanarFigureSprites[numFigure];
        }
        
        private SurfaceComparer.SurfaceElement GetRandomSurfaceElement()
        {
            int numFigure = this.GetUnrepetitiveRandom(Dependencies.SurfaceComparer.SurfaceElements.Length, this._selectedNumElements);
            return Dependencies.SurfaceComparer.SurfaceElements[numFigure];
        }

        /// <summary>
        /// Rerolls until the index is not in selected. When selected already holds max − 1 indexes,
        /// the drawn one is the last unused index, so the set is cleared before it is added. With
        /// max 3: {1}, then {1,0}, then 2 clears and leaves {2}, so the next draw cannot repeat 2.
        /// </summary>
        private int GetUnrepetitiveRandom(int max, HashSet<int> selected)
        {
            int randomValue;
            
            do
            {
                randomValue = UnityEngine.Random.Range(0, max);
            } while (selected.Contains(randomValue));
            
            if (selected.Count == max - 1)
                selected.Clear();

            selected.Add(randomValue);
            
            return randomValue;
        }

        private void SetRandomNonSurfaces(Motor1Controller.Statement statement, int numButton1, int numButton2, SurfaceComparer.SurfaceElement surfaceElement)
        {
            // Random.value lies in [0, 1], so each order is picked about half the time.
            if (UnityEngine.Random.value > 0.5f)
            {
                this.StatementSpriteSetter(numButton1, statement, surfaceElement.NonSurface1);
                this.SetSurfaceGameObject(numButton2, surfaceElement.NonSurface2);
            }
            else
            {
                this.SetSurfaceGameObject(numButton1, surfaceElement.NonSurface2);
                this.StatementSpriteSetter(numButton2, statement, surfaceElement.NonSurface1);
                
            }
        }

        /// <summary>
        /// Maps a 0-based button index to the statement's image field; any other index sets
        /// nothing.
        /// </summary>
        private void StatementSpriteSetter(int numButton, Motor1Controller.Statement statement, Sprite sprite)
        {
            switch (numButton)
            {
                case 0:
                    statement._OP1Imatge = sprite;
                    break;
                
                case 1:
                    statement._OP2Imatge = sprite;
                    break;
                
                case 2:
                    statement._OP3Imatge = sprite;
                    break;
            }
        }

        //instance and scale surface GameObject in a Button
        private void SetSurfaceGameObject(int buttonNumber, GameObject surfaceGameObject)
        {
            float scale = .8f;
            // The instantiated object is recorded so ResetStatement can destroy it.
            this._complexObjects.Add(Dependencies.Resources.ButtonComponents[buttonNumber].InstantiateObject(surfaceGameObject, scale));
        }

        #endregion Utils

        //Destroy all complexObjects
        public override void ResetStatement()
        {
            // Destroys every object added by SetSurfaceGameObject, then clears the set so nothing
            // is destroyed twice.
            foreach (var obj in this._complexObjects)
            {
                GameObject.Destroy(obj);
            }
            
            this._complexObjects.Clear();
        }
	}
}
