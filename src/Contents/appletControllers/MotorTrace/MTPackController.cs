/*
 * Selects a pack by index and hands out its statements in order, looping back to the first after
 * the last.
 */
using UnityEngine;

namespace Contents.AppletControllers.MotorTrace
{
    public class MTPackController : MonoBehaviour
    {
        [SerializeField] private MTPack[] _packs;
        private MTStatement[] CurrentPackStatements { get; set; }
        
        private int _currentPack;
        private MTPack CurrentPack => _packs[_currentPack];
        private int _statementIndex;

        public void InitializePack(int pack)
        {
            _currentPack = pack;
            _statementIndex = -1;
            
            CurrentPack.Initialize();
            CurrentPackStatements = CurrentPack.GetStatements();
        }

        public MTStatement GetNextStatement()
        {
            // The index starts at -1, so the first call yields 0. With three statements, calls
            // return 0, 1, 2, 0 and so on.
            _statementIndex = ++_statementIndex % CurrentPackStatements.Length;
            return CurrentPackStatements[_statementIndex];
        }
    }
}
