/*
 * Declares the framework root singleton; Awake only forwards to the base setup, and Start does
 * nothing.
 */
namespace FenbeNia
{
    using UnityEngine;

    public class FrameworkRoot : PrinoToSingletonGameObject<FrameworkRoot>
    {
        #region Override
        protected override void Awake()
        {
            base.Awake();
        }

        public virtual void Start()
        {
        }

        #endregion

        #region Method
        #endregion
    }
}
