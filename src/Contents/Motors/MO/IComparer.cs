/*
 * Strategy that decides a boolean relation between two float values.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Contents.Motors.MO
{
    public interface IComparer
    {
        bool Compare(float x, float y);
    }
}
