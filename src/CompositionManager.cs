/*
 * Maps string ids to composition objects for three kinds: teacher background, teacher miniature
 * and selector miniature. Awake builds one lookup per kind from a serialized array, keyed by the
 * text after the first underscore in each object's name. An id without a match returns that kind's
 * default object.
 */
using UnityEngine;
using System.Collections.Generic;

public class CompositionManager : MonoBehaviour
{
    [SerializeField]
    private GameObject[] _teacherBackgroundCompositions;
    [SerializeField]
    private GameObject[] _teacherMiniatureCompositions;
    [SerializeField]
    private GameObject[] _selectorMiniatureCompositions;
    [SerializeField]
    private GameObject _teacherBackgroundCompositionDefault;
    [SerializeField]
    private GameObject _teacherMiniatureCompositionDefault;
    [SerializeField]
    private GameObject _selectorMiniatureCompositionDefault;

    /// <summary>
    /// The struct is readonly, but the Dictionary it references is filled by
    /// FillContainersWithIdValues inside the constructor.
    /// </summary>
    private readonly struct CompositionReferences
    {
        public CompositionReferences(GameObject defaultComposition, GameObject[] serializedCompositions)
        {
            Compositions = new Dictionary<string, GameObject>();
            DefaultComposition = defaultComposition;
            SerializedCompositions = serializedCompositions;

            FillContainersWithIdValues();
        }

        private Dictionary<string, GameObject> Compositions { get; }
        private GameObject DefaultComposition { get; }
        private GameObject[] SerializedCompositions { get; }

        private void FillContainersWithIdValues()
        {
            for (int i = 0; i < SerializedCompositions.Length; i++)
            {
                // Null array entries are skipped.
                if (SerializedCompositions[i] != null)
                {
                    // A name such as "Comp_12_b" gives the key "12". A name with no underscore
                    // throws when indexing [1], and a repeated key makes Dictionary.Add throw.
                    Compositions.Add(SerializedCompositions[i].name.Split('_')[1],
                                     SerializedCompositions[i]);
                }
            }
        }

        public GameObject GetObjectFromId(string id)
        {
            // An id with no entry falls back to DefaultComposition, which may itself be null.
            if (Compositions.TryGetValue(id, out _))
            {
                return Compositions[id];
            }
            else
            {
                return DefaultComposition;
            }
        }
    }

    public enum CompositionType
    {
        TeacherBackground, TeacherMiniature, SelectorMiniature
    }

    /// <summary>
    /// Valid only after Awake, since the lookup dictionary is created there.
    /// </summary>
    public GameObject GetGameObject(string id, CompositionType composition)
    {
        return _compositionReferences[composition].GetObjectFromId(id);
    }

    private void Awake()
    {
        CreateCompositionContainers();
    }

    private void CreateCompositionContainers()
    {
        // Holds one entry per CompositionType value, so GetGameObject finds every defined kind.
        _compositionReferences = new Dictionary<CompositionType, CompositionReferences>
        {
            [CompositionType.SelectorMiniature] = new CompositionReferences(_selectorMiniatureCompositionDefault, _selectorMiniatureCompositions),
            [CompositionType.TeacherBackground] = new CompositionReferences(_teacherBackgroundCompositionDefault,_teacherBackgroundCompositions),
            [CompositionType.TeacherMiniature] = new CompositionReferences(_teacherMiniatureCompositionDefault,_teacherMiniatureCompositions)
        };
    }

    private Dictionary<CompositionType, CompositionReferences> _compositionReferences;
}
