/*
 * Generates Motor1 statements for two families of variations. "157" and "158" show a ball on the
 * left or right of a scaled, possibly mirrored layout and ask a two-option question. The correct
 * option depends on the ball's side and is reversed between the two ids. "207", "208" and "209"
 * fill preset object slots from C24Objects with random Objectes_Variacions pictures and pick one
 * slot as the answer. They choose the statement text from that slot's index, then CheckObjectSize
 * resizes and moves the slots according to each picture's integer attribute. GenerateObjects fills
 * a whole slot array for "208" and "209". The variation id is kept in a field so ResetStatement
 * can undo the ball variations' layout scale.
 */
using Core.TranslationModule.Components;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.Motor1
{
    public class C24VariationBlock : VariationBlockM1
    {
        /// <summary>
        /// Set at the start of every GenerateVariation and read by ResetStatement. While it is
        /// empty, ResetStatement skips the ball-specific undo.
        /// </summary>
        string ActualVariationId = string.Empty;
        protected override Motor1Controller.Statement GenerateVariation(string variationId)
        {
            Motor1Controller.Statement action = new Motor1Controller.Statement();
            ActualVariationId = variationId;

            ResourcesManagerM1.C24VariationsObjects _Objects;
            int index;

            switch (variationId)
            {
                case "157":
                case "158":
                    Dependencies.MotorController.RecenterButtons2();

                    if (variationId == "157")
                    {
                        Dependencies.MotorController.SetStatementText("S893");
                        action._images = new Sprite[] { Dependencies.ImageGenerator.LoadAssetSync(Dependencies.ImageGenerator.GetPictureByIntegerAndCategory(0, ImageAttributes.Category.Cordes)._imageName) };
                    }
                    if (variationId == "158")
                    {
                        Dependencies.MotorController.SetStatementText("S873");
                        action._images = new Sprite[] { Dependencies.ImageGenerator.LoadAssetSync(Dependencies.ImageGenerator.GetPictureByIntegerAndCategory(0, ImageAttributes.Category.Personatges)._imageName) };
                    }

                    // Random.Range with int bounds excludes the maximum, so rightAnswer is 0 or 1.
                    int rightAnswer = Random.Range(0, 2);
                    bool rightAnswerToggle;

                    // The ball is parented under PrefabContainer, centred locally and doubled in
                    // size before being shifted by side below.
                    GameObject ball = Object.Instantiate(Dependencies.Resources.BallPrefab, Dependencies.MotorController.transform.gameObject.transform.position, Quaternion.identity, Dependencies.Resources.PrefabContainer.transform);
                    ball.SetActive(true);
                    ball.GetComponent<RectTransform>().localPosition = Vector3.zero;
                    ball.transform.localScale = Vector3.one * 2f;

                    //Set up answer texts
                    action._OP1Text = TextTranslator.GetCurrentLanguageValue("S1777", 0, out rightAnswerToggle);
                    // Both option texts come from translation keys; the found flag is overwritten
                    // and never read.
                    action._OP2Text = TextTranslator.GetCurrentLanguageValue("S1778", 0, out rightAnswerToggle);

                    // For rightAnswer 0 the ball moves 2 units left; "157" marks option 1 correct
                    // and "158" marks option 2. The other branch moves the ball right and swaps
                    // which option is correct.
                    if (rightAnswer == 0)
                    {
                        if (variationId == "158")
                            action._OP2Correcta = true;
                        else if (variationId == "157")
                            action._OP1Correcta = true;

                        ball.transform.position += new Vector3(-2f, 0.5f, 10f);
                    }
                    else if (rightAnswer == 1)
                    {
                        if (variationId == "158")
                            action._OP1Correcta = true;
                        else if (variationId == "157")
                            action._OP2Correcta = true;

                        ball.transform.position += new Vector3(2f, 0.5f, 10f);
                    }

                    // When rightAnswer is 1 the x scale is negated, mirroring the layout, and the
                    // whole vector is then tripled. From (1,1,1) this gives (-3,3,3) for
                    // rightAnswer 1 and (3,3,3) for 0. ResetStatement sets it back to one.
                    Dependencies.Resources.GridLayout.transform.localScale = new Vector3(rightAnswer == 0 ? Dependencies.Resources.GridLayout.localScale.x : -Dependencies.Resources.GridLayout.localScale.x, Dependencies.Resources.GridLayout.localScale.y, Dependencies.Resources.GridLayout.localScale.z) * 3f;
                    break;
                case "207":
                case "208":
                case "209":
                    // The picture list is loaded once here and shared by all three object
                    // variations; the bed and its shadow are shown for each of them.
                    Dependencies.MotorController.AllButtonsActivated();
                    var _objectSprites = Dependencies.ImageGenerator.GetAllPicturesFromCategory(ImageAttributes.Category.Objectes_Variacions);

                    _Objects = Dependencies.Resources.C24Objects;
                    _Objects.BedShadow.SetActive(true);

                    _Objects = Dependencies.Resources.C24Objects;
                    _Objects.BedPrefab.SetActive(true);

                    index = 0;

                    if (variationId == "207")
                    {
                        // Hides every slot first so that only the slots chosen below are visible.
                        for (int i = 0; i < (Dependencies.Resources.C24Objects.Objects.Length); i++)
                        {
                            _Objects = Dependencies.Resources.C24Objects;
                            _Objects.Objects[i].SetActive(false);
                        }
                        
                        Dependencies.MotorController.RecenterButtons2();
                        // index is the answer slot, and answerSprite is the picture index shown in
                        // it.
                        index = Random.Range(0, (Dependencies.Resources.C24Objects.Objects.Length));
                        var answerSprite = Random.Range(0, _objectSprites.Length);

                        _Objects = Dependencies.Resources.C24Objects;
                        _Objects.Objects[index].SetActive(true);

                        _Objects = Dependencies.Resources.C24Objects;
                        _Objects.Objects[index].GetComponent<Image>().sprite = Dependencies.ImageGenerator.LoadAssetSync(_objectSprites[answerSprite]._imageName);

                        _Objects = Dependencies.Resources.C24Objects;
                        // Redraws while the answer slot shows "I2432". This relies on a loaded
                        // sprite's name matching the picture's _imageName.
                        while(_Objects.Objects[index].GetComponent<Image>().sprite.name == "I2432")
                        {
                            answerSprite = Random.Range(0, _objectSprites.Length);

                            _Objects = Dependencies.Resources.C24Objects;
                            _Objects.Objects[index].GetComponent<Image>().sprite = Dependencies.ImageGenerator.LoadAssetSync(_objectSprites[answerSprite]._imageName);
                        }

                        int randomBad = Random.Range(0, _objectSprites.Length);

                        // Picks a second slot different from the answer slot. The loop ends only
                        // when the Objects array has at least two entries.
                        int toDeactivateIndex = Random.Range(0, (Dependencies.Resources.C24Objects.Objects.Length));

                        while(toDeactivateIndex == index)
                        {
                            toDeactivateIndex = Random.Range(0, (Dependencies.Resources.C24Objects.Objects.Length));
                        }

                        // Leaves the answer slot as it is and gives the distractor slot a picture
                        // that is neither the answer's nor "I2432". Every other slot is hidden, so
                        // exactly two slots remain visible.
                        for (int i = 0; i < (Dependencies.Resources.C24Objects.Objects.Length); i++)
                        {
                            if (i == index)
                            {
                                continue;
                            }
                            else if (i == toDeactivateIndex)
                            {
                                randomBad = Random.Range(0, _objectSprites.Length);
                                while (randomBad == answerSprite || _objectSprites[randomBad]._imageName == "I2432")
                                {
                                    randomBad = Random.Range(0, _objectSprites.Length);
                                }

                                _Objects = Dependencies.Resources.C24Objects;
                                _Objects.Objects[i].SetActive(true);

                                _Objects = Dependencies.Resources.C24Objects;
                                _Objects.Objects[i].GetComponent<Image>().sprite = Dependencies.ImageGenerator.LoadAssetSync(_objectSprites[randomBad]._imageName);
                            }
                            else
                            {
                                _Objects = Dependencies.Resources.C24Objects;
                                _Objects.Objects[i].SetActive(false);
                            }
                        }

                        // A coin flip decides which of the two options shows the answer slot's
                        // picture. That option is correct and the other is discarded.
                        if (Random.value > 0.5f)
                        {
                            _Objects = Dependencies.Resources.C24Objects; action._OP1Imatge = _Objects.Objects[index].GetComponent<Image>().sprite;
                            _Objects = Dependencies.Resources.C24Objects; action._OP2Imatge = _Objects.Objects[toDeactivateIndex].GetComponent<Image>().sprite;
                            action._OP1Correcta = true;
                            action._OP2EsDescarta = true;
                        }
                        else
                        {
                            _Objects = Dependencies.Resources.C24Objects; action._OP1Imatge = _Objects.Objects[toDeactivateIndex].GetComponent<Image>().sprite;
                            _Objects = Dependencies.Resources.C24Objects; action._OP2Imatge = _Objects.Objects[index].GetComponent<Image>().sprite;
                            action._OP2Correcta = true;
                            action._OP1EsDescarta = true;
                        }

                        // The statement text is chosen by the answer slot's position, 0–3; any
                        // other index leaves the text unchanged.
                        switch (index)
                        {
                            case 0:
                                Dependencies.MotorController.SetStatementText("S952");
                                break;
                            case 1:
                                Dependencies.MotorController.SetStatementText("S956");
                                break;
                            case 2:
                                Dependencies.MotorController.SetStatementText("S951");
                                break;
                            case 3:
                                Dependencies.MotorController.SetStatementText("S953");
                                break;
                        }

                        _Objects = Dependencies.Resources.C24Objects;
                        // Runs after all sprites are assigned, because sizing is looked up from
                        // each slot's current sprite name.
                        CheckObjectSize(_Objects.Objects, _objectSprites);
                    }

                    if (variationId == "208")
                    {
                        for (int i = 0; i < (Dependencies.Resources.C24Objects.Objects.Length); i++)
                        {
                            _Objects = Dependencies.Resources.C24Objects;
                            _Objects.Objects[i].SetActive(false);
                        }

                        index = Random.Range(0, (Dependencies.Resources.C24Objects.Objects.Length));

                        _Objects = Dependencies.Resources.C24Objects;
                        // GenerateObjects activates every slot, with the answer picture in slot
                        // index and distractors elsewhere.
                        GenerateObjects(_Objects.Objects, index, Random.Range(0, _objectSprites.Length), _objectSprites);

                        // Options 1–4 mirror slots 0–3 in order, so the correct option number is
                        // index + 1.
                        _Objects = Dependencies.Resources.C24Objects; action._OP1Imatge = _Objects.Objects[0].GetComponent<Image>().sprite;
                        _Objects = Dependencies.Resources.C24Objects; action._OP2Imatge = _Objects.Objects[1].GetComponent<Image>().sprite;
                        _Objects = Dependencies.Resources.C24Objects; action._OP3Imatge = _Objects.Objects[2].GetComponent<Image>().sprite;
                        _Objects = Dependencies.Resources.C24Objects; action._OP4Imatge = _Objects.Objects[3].GetComponent<Image>().sprite;

                        switch (index)
                        {
                            case 0:
                                action._OP1Correcta = true;
                                action._OP2EsDescarta = true;
                                action._OP3EsDescarta = true;
                                Dependencies.MotorController.SetStatementText("S952");
                                break;
                            case 1:
                                action._OP2Correcta = true;
                                action._OP1EsDescarta = true;
                                action._OP3EsDescarta = true;
                                Dependencies.MotorController.SetStatementText("S956");
                                break;
                            case 2:
                                action._OP3Correcta = true;
                                action._OP2EsDescarta = true;
                                action._OP4EsDescarta = true;
                                Dependencies.MotorController.SetStatementText("S951");
                                break;
                            case 3:
                                action._OP4Correcta = true;
                                action._OP2EsDescarta = true;
                                action._OP3EsDescarta = true;
                                Dependencies.MotorController.SetStatementText("S953");
                                break;
                        }

                        _Objects = Dependencies.Resources.C24Objects;
                        CheckObjectSize(_Objects.Objects, _objectSprites);
                    }

                    if (variationId == "209")
                    {
                        for (int i = 0; i < (Dependencies.Resources.C24Objects.Objects2.Length); i++)
                        {
                            _Objects = Dependencies.Resources.C24Objects;
                            _Objects.Objects2[i].SetActive(false);
                        }

                        // Variation "209" works on Objects2 instead of Objects, with the same fill
                        // step.
                        index = Random.Range(0, (Dependencies.Resources.C24Objects.Objects2.Length));

                        _Objects = Dependencies.Resources.C24Objects;
                        GenerateObjects(_Objects.Objects2, index, Random.Range(0, _objectSprites.Length), _objectSprites);

                        // There is room for exactly four indices, so the code expects four active
                        // slots to remain after the two hidden below; more would overflow the
                        // array.
                        int[] rightObjectsIndex = new int[4];
                        int arrayIndex = 0;

                        // Hides two distinct random slots after every slot was activated. These
                        // may include the answer slot, so the correct option is chosen again from
                        // the slots left visible.
                        int one = Random.Range(0, Dependencies.Resources.C24Objects.Objects2.Length);

                        _Objects = Dependencies.Resources.C24Objects;
                        _Objects.Objects2[one].gameObject.SetActive(false);

                        int two = Random.Range(0, Dependencies.Resources.C24Objects.Objects2.Length); ;

                        while(two == one)
                        {
                            two = Random.Range(0, Dependencies.Resources.C24Objects.Objects2.Length);
                        }

                        _Objects = Dependencies.Resources.C24Objects;
                        _Objects.Objects2[two].gameObject.SetActive(false);

                        // Collects the visible slot indices in ascending order; option k will show
                        // the k-th of them.
                        for (int i = 0; i < Dependencies.Resources.C24Objects.Objects2.Length; i++)
                        {
                            _Objects = Dependencies.Resources.C24Objects;
                            if(_Objects.Objects2[i].gameObject.activeSelf)
                            {
                                rightObjectsIndex[arrayIndex] = i;
                                arrayIndex++;
                            }
                        }

                        // p picks which of the four visible slots is the correct option.
                        var p = UnityEngine.Random.Range(0, 4);

                        _Objects = Dependencies.Resources.C24Objects; action._OP1Imatge = _Objects.Objects2[rightObjectsIndex[0]].GetComponent<Image>().sprite;
                        _Objects = Dependencies.Resources.C24Objects; action._OP2Imatge = _Objects.Objects2[rightObjectsIndex[1]].GetComponent<Image>().sprite;
                        _Objects = Dependencies.Resources.C24Objects; action._OP3Imatge = _Objects.Objects2[rightObjectsIndex[2]].GetComponent<Image>().sprite;
                        _Objects = Dependencies.Resources.C24Objects; action._OP4Imatge = _Objects.Objects2[rightObjectsIndex[3]].GetComponent<Image>().sprite;


                        switch (p)
                        {
                            case 0:
                                action._OP1Correcta = true;
                                action._OP2EsDescarta = true;
                                action._OP3EsDescarta = true;
                                break;
                            case 1:
                                action._OP2Correcta = true;
                                action._OP1EsDescarta = true;
                                action._OP3EsDescarta = true;
                                break;
                            case 2:
                                action._OP3Correcta = true;
                                action._OP2EsDescarta = true;
                                action._OP4EsDescarta = true;
                                break;
                            case 3:
                                action._OP4Correcta = true;
                                action._OP2EsDescarta = true;
                                action._OP3EsDescarta = true;
                                break;
                        }

                        // The text follows the chosen slot's index, not the option number. For
                        // example, if slots 1 and 4 of six are hidden, rightObjectsIndex is
                        // {0,2,3,5}, and p = 3 selects slot 5 and "S954".
                        switch (rightObjectsIndex[p])
                        {
                            case 0:
                                Dependencies.MotorController.SetStatementText("S952");
                                break;
                            case 1:
                                Dependencies.MotorController.SetStatementText("S956");
                                break;
                            case 2:
                                Dependencies.MotorController.SetStatementText("S951");
                                break;
                            case 3:
                                Dependencies.MotorController.SetStatementText("S953");
                                break;
                            case 4:
                                Dependencies.MotorController.SetStatementText("S955");
                                break;
                            case 5:
                                Dependencies.MotorController.SetStatementText("S954");
                                break;
                        }

                        _Objects = Dependencies.Resources.C24Objects;
                        CheckObjectSize(_Objects.Objects2, _objectSprites);
                    }
                    break;
            }

            return action;
        }

        /// <summary>
        /// Shows every slot, puts picture answerSprite into slot answer, and fills the other slots
        /// with distractor pictures. It rerolls pictures that a given slot must not show.
        /// </summary>
        private void GenerateObjects(GameObject[] objects, int answer, int answerSprite, ImageAttributes.Picture[] _objectSprites)
        {
            objects[answer].SetActive(true);
            objects[answer].GetComponent<Image>().sprite = Dependencies.ImageGenerator.LoadAssetSync(_objectSprites[answerSprite]._imageName);

            // Slots 0 and 2 reroll the answer picture away from "I2432", and slot 1 rerolls it
            // away from "I2421" and "I2419". Any other answer slot keeps its first draw.
            if (answer == 0 || answer == 2)
            {
                while (objects[answer].GetComponent<Image>().sprite.name == "I2432")
                {
                    answerSprite = Random.Range(0, _objectSprites.Length);
                    objects[answer].GetComponent<Image>().sprite = Dependencies.ImageGenerator.LoadAssetSync(_objectSprites[answerSprite]._imageName);
                }
            }

            if (answer == 1)
            {
                while (objects[answer].GetComponent<Image>().sprite.name == "I2421" || objects[answer].GetComponent<Image>().sprite.name == "I2419")
                {
                    answerSprite = Random.Range(0, _objectSprites.Length);
                    objects[answer].GetComponent<Image>().sprite = Dependencies.ImageGenerator.LoadAssetSync(_objectSprites[answerSprite]._imageName);
                }
            }

            // wrong starts at a random picture index. It advances by one for each non-answer slot,
            // wraps to 0 once it reaches objects.Length, and steps past answerSprite.
            int wrong = Random.Range(0, _objectSprites.Length);

            for (int i = 0; i < objects.Length; i++)
            {
                if (i != answer)
                {
                    wrong += 1;

                    if (wrong >= objects.Length)
                    {
                        wrong = 0;
                    }

                    while(wrong == answerSprite)
                    {
                        wrong += 1;

                        if (wrong >= objects.Length)
                        {
                            wrong = 0;
                        }
                    }

                    objects[i].SetActive(true);
                    objects[i].GetComponent<Image>().sprite = Dependencies.ImageGenerator.LoadAssetSync(_objectSprites[wrong]._imageName);
                }

                // Slots 0, 2, 4 and 5 keep advancing wrong until the slot no longer shows "I2432".
                // This check also runs for the answer slot, which for 0 and 2 has already avoided
                // that name.
                switch (i)
                {
                    case 0:
                    case 2:
                    case 4:
                    case 5:
                        while (objects[i].GetComponent<Image>().sprite.name == "I2432")
                        {
                            wrong += 1;

                            if (wrong >= objects.Length)
                            {
                                wrong = 0;
                            }

                            while (wrong == answerSprite)
                            {
                                wrong += 1;

                                if (wrong >= objects.Length)
                                {
                                    wrong = 0;
                                }
                            }

                            objects[i].SetActive(true);
                            objects[i].GetComponent<Image>().sprite = Dependencies.ImageGenerator.LoadAssetSync(_objectSprites[wrong]._imageName);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Linear search that returns the _integer of the first picture whose _imageName equals
        /// name. It returns 0 when there is no match, and 0 matches no size case in
        /// CheckObjectSize.
        /// </summary>
        private int GetPictureIntByName(string name, ImageAttributes.Picture[] _objectSprites)
        {
            int result = 0;
            for (int i = 0; i < _objectSprites.Length; i++)
            {
                if (_objectSprites[i]._imageName == name)
                {
                    result = _objectSprites[i]._integer;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Resizes and moves each slot from its picture's integer. Integer 1 gives half scale, 2
        /// gives 0.75 and 3 gives full scale. Slot i uses ObjectPositions[3*i], [3*i+1] or [3*i+2]
        /// respectively, so slot 2 with integer 2 moves to ObjectPositions[7].
        /// </summary>
        private void CheckObjectSize(GameObject[] objects, ImageAttributes.Picture[] _objectSprites)
        {
            Transform position = null;
            Vector3 size = Vector3.one;

            for (int i = 0; i < objects.Length; i++)
            {
                switch (GetPictureIntByName(objects[i].GetComponent<Image>().sprite.name, _objectSprites))
                {
                    case 1:
                        size = Vector3.one * 0.5f;
                        if(i <= 3)
                            position = Dependencies.Resources.C24Objects.ObjectPositions[3 * i];
                        break;
                    case 2:
                        size = Vector3.one * 0.75f;
                        if (i <= 3)
                            position = Dependencies.Resources.C24Objects.ObjectPositions[3 * i + 1];
                        break;
                    case 3:
                        size = Vector3.one;
                        if (i <= 3)
                            position = Dependencies.Resources.C24Objects.ObjectPositions[3 * i + 2];
                        // A size-3 "I2432" picture overrides that placement: it goes to
                        // FridgePositions[0] in slot 1 and FridgePositions[1] in any other slot,
                        // at triple scale.
                        if (objects[i].GetComponent<Image>().sprite.name == "I2432")
                        {
                            position = Dependencies.Resources.C24Objects.FridgePositions[i == 1 ? 0 : 1];
                            size = Vector3.one * 3f;
                        }
                        break;
                }

                // Unity's Object bool conversion skips the resize while position is still null.
                if (position)
                {
                    objects[i].transform.localScale = size;
                    // Slots past index 3 are only rescaled and keep their current position.
                    if (i <= 3)
                        objects[i].transform.position = position.position;
                }
            }
        }

        /// <summary>
        /// Uses the stored variation id because the reset has no id parameter. Only the ball
        /// variations need their sprite object removed and the layout scale reset.
        /// </summary>
        public override void ResetStatement()
        {
            string variationId = ActualVariationId;

            if (variationId == "157" || variationId == "158")
            {
                if (Dependencies.MotorController.NewSpriteObject)
                Object.Destroy(Dependencies.MotorController.NewSpriteObject);

                Dependencies.Resources.GridLayout.transform.localScale = Vector3.one;
            }

            base.ResetStatement();
        }
    }
}
