/*
 * Runs the A108 matching exercise. SetVariation draws distinct random integers from a range set
 * per variation and writes them onto the balls in shuffled order. It writes their Roman forms onto
 * the panel labels in a second shuffled order, then links each ball to the goal whose label holds
 * the same value. IsValidResult passes only when every ball sits in its linked goal.
 * ResetStatement must run first, because both shuffles consume the index list it builds.
 */
using Contents.Tools;
using Core.UI.Others;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Utils;

namespace Contents.Motors.Motor8
{
    public class A108VariationBlock : M8VariationBlock
    {
        private int[] _stdNumbers;
        private string[] _romanNumbers;
        private TextMeshProUGUI[] _labels;
        /// <summary>
        /// The range for each variation is [min, max) because Unity's integer Random.Range excludes
        /// max, so A108_1 draws from 1 to 9 and A108_5 from 100 to 299.
        /// </summary>
        private Dictionary<int, int[]> _variationsInfo = new Dictionary<int, int[]>()
        {
            [(int)BlockId.A108_1] = new[] { 1, 10 },
            [(int)BlockId.A108_2] = new[] { 1, 30 },
            [(int)BlockId.A108_3] = new[] { 1, 50 },
            [(int)BlockId.A108_4] = new[] { 1, 100 },
            [(int)BlockId.A108_5] = new[] { 100, 300 },
            [(int)BlockId.A108_6] = new[] { 100, 1000 },
            [(int)BlockId.A108_7] = new[] { 100, 3000 }
        };

        /// <summary>
        /// The base InitVariation calls this before it subscribes to ball events, so Balls and
        /// Goals must be assigned here; the motor controller gets the same lists.
        /// </summary>
        protected override void InitVariation()
        {
            Dependencies.Resources.A108ActivityPanel.gameObject.SetActive(true);

            Dependencies.MotorController.Balls = Balls = Dependencies.Resources.A108ActivityPanel.Draggables;
            Dependencies.MotorController.Goals = Goals = Dependencies.Resources.A108ActivityPanel.Goals;
        }

        protected override void SetVariation()
        {
            Dependencies.MotorController.SetStatementText("S3982");

            _stdNumbers = new int[Balls.Count];
            _romanNumbers = new string[Balls.Count];
            // Array.Clone is shallow, so text written through this array lands on the panel's own
            // label components.
            _labels = (TextMeshProUGUI[])Dependencies.Resources.A108ActivityPanel.Labels.Clone();

            var sortedNumbers = new List<int>();
            var i = 0;
            // A repeated value is skipped without advancing i, so the range must hold at least
            // Balls.Count values or the loop never ends.
            while (i < Balls.Count)
            {
                var position = Random.Range(_variationsInfo[VariationId][0], _variationsInfo[VariationId][1]);

                if (sortedNumbers.Contains(position))
                    continue;

                _stdNumbers[i] = position;
                _romanNumbers[i] = UtilFunctions.ConvertToRoman(_stdNumbers[i]);
                sortedNumbers.Add(_stdNumbers[i]);
                i++;
            }

            // Each pass picks and removes a random entry from the 0..Balls.Count-1 list, so each
            // ball receives exactly one number.
            for (int j = 0; j < _stdNumbers.Length; j++)
            {
                var rndPosition = Random.Range(0, _rndOriginPositions.Count);
                Balls[_rndOriginPositions[rndPosition]].Text.text = UtilFunctions.NumberToString(_stdNumbers[j]);
                _rndOriginPositions.RemoveAt(rndPosition);
            }

            _rndOriginPositions = new List<int>();

            for (int j = 0; j < _romanNumbers.Length; j++)
            {
                _rndOriginPositions.Add(j);
            }

            // This loop removes every entry again, so the next ResetStatement finds the list
            // empty.
            for (int j = 0; j < Balls.Count; j++)
            {
                var rndPosition = Random.Range(0, _rndOriginPositions.Count);
                _labels[_rndOriginPositions[rndPosition]].text = _romanNumbers[j];
                _rndOriginPositions.RemoveAt(rndPosition);
            }

            // Links label j to Goals[j] by finding the first unlinked ball whose number equals the
            // label's Roman value; since the values are distinct, each label matches exactly one
            // ball.
            for (int j = 0; j < _labels.Length; j++)
            {
                for (int g = 0; g < Balls.Count; g++)
                {
                    if (Balls[g].PredefinedGoalCase != null)
                        continue;
                    if (UtilFunctions.StringToInt(Balls[g].Text.text).ToString() !=
                        UtilFunctions.RomanToDecimal(_labels[j].text).ToString())
                        continue;
                    Balls[g].PredefinedGoalCase = Goals[j];
                    break;
                }
            }

            Dependencies.MotorController.LaunchTutorial();
        }

        /// <summary>
        /// Empty Balls gives true; otherwise the first unplaced or misplaced ball ends the check
        /// with false.
        /// </summary>
        protected override bool IsValidResult()
        {
            var areCorrect = true;

            foreach (var ball in Balls)
            {
                if (ball.CurrentGoalCase == null || ball.PredefinedGoalCase != ball.CurrentGoalCase)
                {
                    areCorrect = false;
                    break;
                }
            }

            return areCorrect;
        }

        public override void Help(bool calledByHelper)
        {
            // The base call clears misplaced balls, locks the filled goals and locks submit while
            // any ball is off its goal.
            base.Help(calledByHelper);
            var motorController = Dependencies.MotorController;
            switch (motorController.CurrentStep)
            {
                // Step 1 picks a help text by variation, with A108_1 and _2, _4 and _5, and _6 and
                // _7 sharing texts.
                case 1:
                    switch ((BlockId)VariationId)
                    {
                        case BlockId.A108_1:
                        case BlockId.A108_2:
                            motorController.SetHelpText("S3976", helpType: UIBaffle.BaffleType.horizontal);
                            break;
                        case BlockId.A108_3:
                            motorController.SetHelpText("S3977", helpType: UIBaffle.BaffleType.horizontal);
                            break;
                        case BlockId.A108_4:
                        case BlockId.A108_5:
                            motorController.SetHelpText("S3978", helpType: UIBaffle.BaffleType.horizontal);
                            break;
                        case BlockId.A108_6:
                        case BlockId.A108_7:
                            motorController.SetHelpText("S3979", helpType: UIBaffle.BaffleType.horizontal);
                            break;
                    }

                    break;
                case 2:
                    // Step 2 animates one ball per call, the first that is unlocked, unplaced and
                    // linked; when none remains and submit is locked, submit is unlocked.
                    var areBallsInPlace = false;
                    for (int i = 0; i < Balls.Count; i++)
                    {
                        if (Balls[i].IsLocked || Balls[i].CurrentGoalCase != null ||
                            Balls[i].PredefinedGoalCase == null)
                            continue;
                        Dependencies.Resources.Tutorial.StartAnimation(Balls[i].gameObject,
                            Balls[i].PredefinedGoalCase.gameObject);
                        areBallsInPlace = true;
                        break;
                    }

                    if (!areBallsInPlace && motorController.SubmitButton.IsLocked)
                        motorController.SubmitButton.Unlock();

                    break;
            }
        }
    }
}
