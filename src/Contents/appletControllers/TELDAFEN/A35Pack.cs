using Core.TranslationModule.Components;
using Core.UI.Others;
using UnityEngine;

namespace Contents.AppletControllers.TELDAFEN
{
    /// <summary>
    /// Base for an exercise pack: it supplies the starting operation and walks a fixed list of
    /// derived operations through GetNextOperation.
    /// </summary>
    public abstract class A35Pack
    {
        #region Parametres a implementar
        protected A35Controller.OperationType _initialOperationType;
        #endregion

        #region Metodes a implementar

        public abstract RawOperation GetInitialOperation();


        public abstract void HelpAction();

        /// <summary>
        /// Obté la operació derivada de l'inicial passada com a paràmetre (incloent el tipus d'operació).
        /// </summary>
        /// <param name="sourceOperation"></param>
        /// <returns></returns>
        protected abstract RawOperation GetDerivatedOperation(RawOperation sourceOperation);

        protected abstract void InitPack();
        protected abstract bool CheckDerivatedOperation(RawOperation derivatedOperation);

        #endregion

        #region Propietats

        public A35Controller ActivityController { get; private set; }
        public int PackOperations { get; set; }
        public int Fase0Attempts { get; set; }
        public int CurrentOperationId { get; set; }
        public int[] OperandsMaxSize { get; set; }

        #endregion

        #region Metodes concrets

        /// <summary>
        /// Stores the controller before calling the pack's own InitPack, because subclasses such as
        /// A35Pack22.HelpAction use ActivityController.
        /// </summary>
        public void InitPack(A35Controller controller)
        {
            ActivityController = controller; 
            InitPack();
        }

        /// <summary>
        /// Inicialitza la fase 0 independentment del pack actual.
        /// </summary>
        public void InitFase0()
        {
            CurrentOperationId = 0;
        }

        /// <summary>
        /// Obtenir el tipus d'operació inicial del pack actual.
        /// </summary>
        /// <returns></returns>
        public virtual A35Controller.OperationType GetInitialOperationType()
        {
            return _initialOperationType;
        }

        /// <summary>
        /// Obtenir la següent operació derivada, en cas de no existir cap, retorna null.
        /// </summary>
        /// <param name="sourceOperation"></param>
        /// <returns></returns>
        public RawOperation GetNextOperation(RawOperation sourceOperation)
        {
            RawOperation result;

            // Loops until a derived operation passes CheckDerivatedOperation, or returns null once
            // CurrentOperationId reaches PackOperations. The counter advances on every attempt, so
            // rejected entries are used up, not retried.
            do
            {
                // Equality only: if a subclass check also increments CurrentOperationId and pushes
                // it past PackOperations, this test never fires and the next GetDerivatedOperation
                // indexes past the pack array.
                if (CurrentOperationId == PackOperations)
                    return null;

                result = GetDerivatedOperation(sourceOperation);
                CurrentOperationId++;
            }
            while (!CheckDerivatedOperation(result));

            return result;
        }

        #endregion

        public virtual bool CheckInitialOperation() 
        {
            return true;
        }
    }
}
