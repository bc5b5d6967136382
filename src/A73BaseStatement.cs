/*
 * Abstract ScriptableObject base for one kind of snake statement: each subclass writes the
 * statement text, judges the snakes drawn on screen against it, and shows stepwise help.
 */
using System.Collections.Generic;
using Contents.Widgets.NumericGrid;
using UnityEngine;

public abstract class A73BaseStatement : ScriptableObject{
     public abstract void NewStatement(A73Controller a73Controller, A73Controller.PackInfos currentPack, ref A73Controller.Statement currentStatement);
     public abstract bool IsResultOK(A73Controller.Statement statement, List<A73Controller.Snake> snakesOnScreen);

     public abstract void HelpAction(ref A73Controller.Statement statement, int currentStep);

     /// <summary>
     /// The +1 on both sides cancels, so this is the absolute distance: tail 7, head 3 gives 4.
     /// </summary>
     protected int ComputeHeadTailDifference(int tail, int head) {
         int realHead = head + 1;
         int realTail = tail + 1;
         if (realTail > realHead) {
             return realTail - realHead;
         }
         else {
             return realHead - realTail;
         }
     }
}
