/*
 * Creates, tracks and grows the planets placed along a number line's top row of posts, one of
 * which carries the exercise's result. Each planet is recorded in a list together with the range
 * start and interval active when it was made, and the counting and zoom-stepping methods filter on
 * those values. Planets are created in a batch by SetPlanets, and one at a time whenever a post
 * raises the static position-change event subscribed in Start. Random planets get numbers kept
 * away from the result and from planets already on the same side, and the result planet is created
 * once and afterwards only shown again.
 */
using System.Collections.Generic;
using System.Linq;
using Contents.AppletControllers.A65;
using Contents.Widgets.LNBLocation.Controllers;
using UnityEngine;

namespace Contents.Widgets.LNBLocation.Planets
{
    public class PlanetController : MonoBehaviour
    {
        #region ATTRIBUTES

        [SerializeField] private LNBMovementController _movementController;
        [SerializeField] private LNBPoolingController _poolingController;
        [SerializeField] private A65Controller _a65Controller;
        
        /// <summary>
        /// Every planet this controller placed, result and random alike; the list is cleared on
        /// reset, and single entries are removed by RemovePlanet when a planet drifts off screen.
        /// </summary>
        [SerializeField] private List<Planet> _allActivePlanets = new List<Planet>();
        
        [SerializeField] private bool _planetsOnFirstLine;
        [SerializeField] private GameObject _planetPrefab;
        [SerializeField] private Transform _planetParent;
        [SerializeField] private bool _canSelectPlanet;

        /// <summary>
        /// Target number of planets for one range start and interval, checked by SetPlanets.
        /// </summary>
        public int _maxPlanetsActualLine;
        /// <summary>
        /// Set once the result planet exists, so later post moves reuse that planet instead of
        /// creating a second one.
        /// </summary>
        public bool _resultGenerated;
        #endregion

        #region ACCESSORS

        public int TotalActivePlanets => _allActivePlanets.Count;

        public List<Planet> AllActivePlanets => _allActivePlanets;

        public bool CanSelectPlanet
        {
            get => _canSelectPlanet;
            set => _canSelectPlanet = value;
        }
        
        #endregion

        #region CUSTOM METHODS

        public void SetPlanets()
        {
            // The result planet is placed only when the result lies within the pool's start and
            // final numbers at the maximum interval.
            if (CheckForResult())
            {
                if (_resultGenerated == false)
                {
                    // Scans the top line for the post whose number equals the result before
                    // creating the result planet.
                    for (var i = 0; i < _poolingController.TopLine.LinePosts.Count; i++)
                        if (_poolingController.TopLine.LinePosts[i].PostNumber == _a65Controller.Result)
                            InstantiateResultPlanet(_poolingController.TopLine.LinePosts[i].transform);
                }
            }

            // InstantiateRandomPlanet can discard its planet when it lands too close to another,
            // so the count may not rise on a pass; the 100-try cap ends the loop when the line
            // cannot fill, e.g. a target of 5 with room for only 3.
            var attempts = 0;

            while (GetActiveLinePlanetsCount(_poolingController.RealStartingNumber) < _maxPlanetsActualLine)
            {
                if (attempts == 100) break;
                // No line post is passed here, so the planet number is drawn from the whole real
                // start-to-final range.
                var index = Random.Range(0, _poolingController.TopLine.LinePosts.Count);
                InstantiateRandomPlanet(_poolingController.TopLine.LinePosts[index].transform);
                
                attempts++;
            }
        }

        /// <summary>
        /// Only posts whose ResidingLine is -1 count; the result post creates or re-shows the
        /// result planet, and any other post gets a planet about 35% of the time when no active
        /// planet already has that post's number.
        /// </summary>
        public void PlanetInstantiationAfterPostMove(LinePostController postController)
        {
            if (postController.ResidingLine != -1) return;
            if (_planetsOnFirstLine == false && _movementController.CurrentLine == 1) return;
            
            if (postController.PostNumber == _a65Controller.Result && _resultGenerated == false)
            {
                InstantiateResultPlanet(postController.transform);
                return;
            }

            if (postController.PostNumber == _a65Controller.Result && _resultGenerated == true)
            {
                ShowResultPlanet();
                return;
            }

            if (Random.value < 0.35f)
            {
                if (CanInstantiatePlanet(postController.PostNumber))
                {
                    InstantiateRandomPlanet(postController.transform, postController);
                }
            }
        }

        /// <summary>
        /// Removes only the first planet with this number; its GameObject is destroyed by the
        /// caller, DestroyPlanet.
        /// </summary>
        public void RemovePlanet(float planetNumber)
        {
            for (var i = 0; i < _allActivePlanets.Count; i++)
            {
                if (_allActivePlanets[i].planetController.PlanetNumber == planetNumber)
                {
                    _allActivePlanets.RemoveAt(i);
                    return;
                }
            }
        }

        /// <summary>
        /// Regrows the hidden result planet to the state it was created with, Normal or Mini.
        /// </summary>
        private void ShowResultPlanet()
        {
            _a65Controller.ResultPlanet.ChangePlanetStatePlus(_a65Controller.ResultPlanet.PlanetInitState);
        }

        /// <summary>
        /// False if any active planet already carries exactly this number; the comparison is exact
        /// float equality.
        /// </summary>
        private bool CanInstantiatePlanet(float planetNumber)
        {
            for (var i = 0; i < _allActivePlanets.Count; i++)
                if (_allActivePlanets[i].planetController.PlanetNumber == planetNumber)
                    return false;
            
            return true;
        }

        /// <summary>
        /// Shrinks each planet before destroying it; Destroy takes effect at the end of the frame,
        /// and the list is cleared right after so no entry is left pointing at a destroyed planet.
        /// </summary>
        public void ResetPlanets()
        {
            for (var i = 0; i < _allActivePlanets.Count; i++)
            {
                _allActivePlanets[i].planetController.DisablePlanet();
                Destroy(_allActivePlanets[i].planetController.gameObject);
            }
                
            _allActivePlanets.Clear();
        }

        /// <summary>
        /// Both bounds are inclusive, e.g. result 42 with a range of 40 to 50 is true only while
        /// the interval equals MaxIntervalNumber.
        /// </summary>
        public bool CheckForResult()
        {
            if (_a65Controller.Result >= _poolingController.StartingNumber 
                && _a65Controller.Result <= _poolingController.FinalNumber
                && _poolingController.IntervalNumber == _poolingController.MaxIntervalNumber)
                    return true;

            return false;
        }

        /// <summary>
        /// Recomputes each planet's x from its number against the current first post.
        /// </summary>
        public void RepositionPlanets()
        {
            for (var i = 0; i < _allActivePlanets.Count; i++)
                _allActivePlanets[i].planetController.SetPlanetPosition();
        }

        /// <summary>
        /// Counts only planets created with this range start and the current interval, so planets
        /// from other zoom levels or ranges are ignored.
        /// </summary>
        public int GetActiveLinePlanetsCount(float StartingNumber)
        {
            var value = 0;
            
            for (var i = 0; i < _allActivePlanets.Count; i++)
                if (_allActivePlanets[i].key == StartingNumber &&
                    _allActivePlanets[i].interval == _poolingController.IntervalNumber)
                    value++;

            return value;
        }

        /// <summary>
        /// Steps planets one size up through NextState: hidden planets grow only if they were made
        /// at the current interval, while Mini, Normal and Big planets grow whatever their interval
        /// (Mini to Big, Normal to Bigger); Bigger planets stay as they are.
        /// </summary>
        public void PlanetsInSelectedRange()
        {
            for (var i = 0; i < _allActivePlanets.Count; i++)
            {
                if (_allActivePlanets[i].planetController._planetState == PlanetObjectController.StateType.None &&
                    _allActivePlanets[i].interval == _poolingController.IntervalNumber)
                    _allActivePlanets[i].planetController.ChangePlanetStatePlus(_allActivePlanets[i].planetController
                        .NextState());

                else if (_allActivePlanets[i].planetController._planetState == PlanetObjectController.StateType.Mini
                         || _allActivePlanets[i].planetController._planetState == PlanetObjectController.StateType.Big
                         || _allActivePlanets[i].planetController._planetState == PlanetObjectController.StateType
                             .Normal)
                    _allActivePlanets[i].planetController.ChangePlanetStatePlus(_allActivePlanets[i].planetController
                        .NextState());
            }
        }

        public bool CheckPlanetsInRange(float startingNumber)
        {
            for (var i = 0; i < _allActivePlanets.Count; i++)
            {
                if (_allActivePlanets[i].key == startingNumber &&
                    _allActivePlanets[i].interval == _poolingController.IntervalNumber)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Steps every planet one size down through PreviousState, e.g. Big to Mini, or Bigger back
        /// to the state it grew from, with no interval filter.
        /// </summary>
        public void ZoomBackInSelectedRange()
        {
            for (var i = 0; i < _allActivePlanets.Count; i++)
            {
                _allActivePlanets[i].planetController.ChangePlanetStateMinus(_allActivePlanets[i].planetController
                    .PreviousState());
            }
        }

        #endregion

        #region CANONICAL METHODS

        /// <summary>
        /// Selection starts enabled, and the first batch is placed only when planets belong on the
        /// first line.
        /// </summary>
        private void Start()
        {
            _canSelectPlanet = true;
            
            if (_planetsOnFirstLine)
                SetPlanets();
            
            // The event is static, so OnDestroy must unsubscribe or the event would keep calling
            // this destroyed controller.
            LinePostController.OnPostChangePosition += PlanetInstantiationAfterPostMove;
        }

        private void OnDestroy()
        {
            LinePostController.OnPostChangePosition -= PlanetInstantiationAfterPostMove;
        }
        
        #endregion

        #region INSTANTIATE METHODS

        /// <summary>
        /// Creates the result planet with the result as its number and records it both in the list
        /// and as the A65Controller's ResultPlanet. IsResultPlanet makes it disabled rather than
        /// destroyed when it leaves the screen.
        /// </summary>
        public void InstantiateResultPlanet(Transform transform)
        {
            var planet = Instantiate(_planetPrefab, _planetParent);
            planet.SetActive(true);

            var newPlanet = new Planet();

            newPlanet.interval = _poolingController.IntervalNumber;
            newPlanet.key = _poolingController.RealStartingNumber;
            newPlanet.planetController = planet.GetComponent<PlanetObjectController>();
            newPlanet.planetController.PlanetNumber = _a65Controller.Result;
            
            // About 30% start Normal. The rest get Mini as their initial state and are set to None
            // first, so NextState returns Mini and they grow from zero.
            if (UnityEngine.Random.value > 0.7f)
            {
                newPlanet.planetController.SetInitialState(PlanetObjectController.StateType.Normal);
                newPlanet.planetController._planetState = PlanetObjectController.StateType.Normal;
                newPlanet.planetController.ChangePlanetStatePlus(PlanetObjectController.StateType.Normal);
            }
            
            else
            {
                newPlanet.planetController.SetInitialState(PlanetObjectController.StateType.Mini);
                newPlanet.planetController._planetState = PlanetObjectController.StateType.None;
                newPlanet.planetController.ChangePlanetStatePlus(newPlanet.planetController.NextState());
            }
            
            // Half the planets sit above the line at y 70; the others sit at y 15, flipped 180
            // degrees.
            newPlanet.up = UnityEngine.Random.value > 0.5f;
            
            if (newPlanet.up)
            {
                newPlanet.planetController.transform.localPosition = new Vector3(0, 70f, 0);
                newPlanet.planetController.transform.localEulerAngles = new Vector3(0, 0, 0);
            }
            
            else
            {
                newPlanet.planetController.transform.localPosition = new Vector3(0, 15f, 0);
                newPlanet.planetController.transform.localEulerAngles = new Vector3(0, 0, 180f);
            }

            _a65Controller.ResultPlanet = newPlanet.planetController;

            _allActivePlanets.Add(newPlanet);

            newPlanet.planetController.SetPlanetPosition();
            
            if (_a65Controller.InTutorial)
                newPlanet.planetController.HandTutorial.SetActive(true);

            newPlanet.planetController.IsResultPlanet = true;
            _resultGenerated = true;
        }


        /// <summary>
        /// Creates a non-result planet. With a line post, its number is the post's number at the
        /// maximum interval, or otherwise a random value within one interval above the post.
        /// Without one, it is a random value over the real visible range. The value is then rounded
        /// for the current pack.
        /// </summary>
        public void InstantiateRandomPlanet(Transform transform, LinePostController linePost = null)
        {
            var planet = Instantiate(_planetPrefab, _planetParent);
            planet.SetActive(true);
            
            var newPlanet = new Planet();

            newPlanet.interval = _poolingController.IntervalNumber;
            newPlanet.key = _poolingController.RealStartingNumber;
            
            newPlanet.planetController = planet.GetComponent<PlanetObjectController>();
         
            if (linePost != null)
            {
                if (_poolingController.IntervalNumber == _poolingController.MaxIntervalNumber)
                {
                    newPlanet.planetController.PlanetNumber = linePost.PostNumber;
                }

                else
                {
                    // E.g. post 20 with interval 5 draws a value between 20 and 25, such as 23.47,
                    // which becomes 23 for an integer pack.
                    newPlanet.planetController.PlanetNumber =
                        UnityEngine.Random.Range(linePost.PostNumber,
                            linePost.PostNumber + _poolingController.IntervalNumber);
                    
                    newPlanet.planetController.PlanetNumber = RoundValue(newPlanet.planetController.PlanetNumber);
                }
            }

            else
            {
                newPlanet.planetController.PlanetNumber =
                    UnityEngine.Random.Range(_poolingController.RealStartingNumber,
                        _poolingController.RealFinalNumber);
                
                newPlanet.planetController.PlanetNumber = RoundValue(newPlanet.planetController.PlanetNumber);
            }

            // Redraws from the whole visible range while the number equals the result, lies within
            // two intervals of it, or is a multiple of 10; e.g. result 50 with interval 1 rejects
            // 48.5 and 40 but keeps 47.
            while (newPlanet.planetController.PlanetNumber == _a65Controller.Result ||
                   Mathf.Abs(newPlanet.planetController.PlanetNumber - _a65Controller.Result) < 2 * _poolingController.IntervalNumber ||
                    newPlanet.planetController.PlanetNumber % 10 == 0)
            {
                newPlanet.planetController.PlanetNumber =
                    UnityEngine.Random.Range(_poolingController.RealStartingNumber,
                        _poolingController.RealFinalNumber);
                
                newPlanet.planetController.PlanetNumber = RoundValue(newPlanet.planetController.PlanetNumber);
            }

            if (UnityEngine.Random.value > 0.7f)
            {
                newPlanet.planetController.SetInitialState(PlanetObjectController.StateType.Normal);
                newPlanet.planetController._planetState = PlanetObjectController.StateType.Normal;
                newPlanet.planetController.ChangePlanetStatePlus(PlanetObjectController.StateType.Normal);
            }
            else
            {
                newPlanet.planetController.SetInitialState(PlanetObjectController.StateType.Mini);
                newPlanet.planetController._planetState = PlanetObjectController.StateType.None;
                newPlanet.planetController.ChangePlanetStatePlus(newPlanet.planetController.NextState());
            }
            
            newPlanet.up = UnityEngine.Random.value > 0.5f;

            // CHECK HERE BEFORE THE TRANSFORM CHANGE
            if (!CheckNearPlanets(newPlanet))
            {
                // A rejected planet is destroyed before it is added to the list, so neither the
                // list nor the count in SetPlanets includes it.
                Destroy(planet);
                return;
            }
            
            if (newPlanet.up)
            {
                newPlanet.planetController.transform.localPosition = new Vector3(0, 70f, 0);
                newPlanet.planetController.transform.localEulerAngles = new Vector3(0, 0, 0);
            }
            
            else
            {
                newPlanet.planetController.transform.localPosition = new Vector3(0, 15f, 0);
                newPlanet.planetController.transform.localEulerAngles = new Vector3(0, 0, 180f);
            }

            _allActivePlanets.Add(newPlanet);

            if (linePost != null)
            {
                newPlanet.planetController.SetPlanetPosition(linePost);
            }
            
            else
            {
                newPlanet.planetController.SetPlanetPosition();
            }
        }

        /// <summary>
        /// Returns false at the first active planet on the same side (same up flag) that is closer
        /// in number than its size allows: one interval for Mini, two for Normal, three for Big;
        /// None and Bigger planets never block. E.g. with interval 2, a Normal neighbour at 30
        /// blocks 27 (gap 3 &lt; 4) but not 26.
        /// </summary>
        private bool CheckNearPlanets(Planet planet)
        {
            var result = true;
            
            for (var i = 0; i < _allActivePlanets.Count; i++)
            {
                // Check if same line
                if (_allActivePlanets[i].up == planet.up)
                {
                    if (_allActivePlanets[i].planetController._planetState == PlanetObjectController.StateType.Mini)
                    {
                        if (Mathf.Abs(_allActivePlanets[i].planetController.PlanetNumber - planet.planetController.PlanetNumber) <
                            _poolingController.IntervalNumber)
                        {
                            result = false;
                            break;
                        }
                        result = true;
                    }
                    
                    else if (_allActivePlanets[i].planetController._planetState == PlanetObjectController.StateType.Normal)
                    {
                        if (Mathf.Abs(_allActivePlanets[i].planetController.PlanetNumber - planet.planetController.PlanetNumber) <
                            _poolingController.IntervalNumber * 2)
                        {
                            result = false;
                            break;
                        }
                        result = true;
                    }
                    
                    else if (_allActivePlanets[i].planetController._planetState == PlanetObjectController.StateType.Big)
                    {
                        if (Mathf.Abs(_allActivePlanets[i].planetController.PlanetNumber - planet.planetController.PlanetNumber) <
                            _poolingController.IntervalNumber * 3)
                        {
                            result = false;
                            break;
                        }
                        result = true;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Integer packs truncate toward zero, e.g. 23.9 to 23 and -3.7 to -3. Other packs truncate
        /// to numbersAfterComa decimals, e.g. with 2 places, 3.14159 becomes 314.159, then 314
        /// after truncation, then 3.14.
        /// </summary>
        private float RoundValue(float value)
        {
            if (_a65Controller.PackInfos[_a65Controller.CurrentPack].isResultInteger)
            {
                value = (int) value;
            }
            else
            {
                value = (float)System.Math.Truncate(Mathf.Pow(10, _a65Controller.PackInfos[_a65Controller.CurrentPack].numbersAfterComa) * value) /
                        Mathf.Pow(10, _a65Controller.PackInfos[_a65Controller.CurrentPack].numbersAfterComa);
            }

            return value;
        }
        #endregion

        /// <summary>
        /// One list entry: the planet's controller, the RealStartingNumber and interval current at
        /// creation (used as filters by the range counts), and which side of the line it sits on.
        /// </summary>
        [System.Serializable]
        public struct Planet
        {
            [SerializeField] public PlanetObjectController planetController;
            [SerializeField] public float key;
            [SerializeField] public float interval;
            [SerializeField] public bool up;
        }
    }
}
