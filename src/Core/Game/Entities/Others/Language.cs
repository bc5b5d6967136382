/*
 * Serializable language record with id, acronym and display name.
 */
using System;

namespace Core.Game.Entities.Others
{
    [Serializable]
    public class Language
    {
        public int id;
        public string acronym;
        public string name;
    }
}
