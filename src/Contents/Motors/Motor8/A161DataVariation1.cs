/*
 * Holds one fixed block-1 statement: the two Roman letters offered as draggables and every value
 * the player must build from them.
 */
using System.Collections.Generic;

namespace Contents.Motors.Motor8
{
    public class A161DataVariation1
    {
        public char[] Draggables { get; private set; } = new char[2];
        public List<int> Answers { get; private set; }
        public A161DataVariation1(char[] draggables, List<int> answers)
        {
            Draggables = draggables;
            Answers = answers;
        }
    }
}
