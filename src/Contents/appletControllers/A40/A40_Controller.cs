using System;
using Core.Contents;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Number building with base 10 rods: each statement draws the number to build (Result) from the
/// current pack's range. Thousands packs start from the thousand rod.
/// </summary>
public class A40_Controller : Applet
{
    [Serializable]
    public struct PackInfo
    {
        public bool _isThousands;
        public int _minRndNumber;
        public int _maxRndNumber;
    }

    public PackInfo[] _packInfo;

    public int Result { get; private set; }

    [SerializeField] private Contents.Widgets.Base10.Base10Gadget _base10;

    private void Start()
    {
        OnInit();
        LoadStatement();
    }

    protected override void LoadStatement()
    {
        base.LoadStatement();
        var pack = _packInfo[CurrentPack];
        // Both ends are included.
        Result = Random.Range(pack._minRndNumber, pack._maxRndNumber + 1);
    }

    // The rods built on the base 10 board must add up to the number asked.
    public override void OnSubmitButtonClick()
    {
        LastResult = _base10.CountInstantiatedRegletsValues() == Result;
        base.OnSubmitButtonClick();
    }
}
