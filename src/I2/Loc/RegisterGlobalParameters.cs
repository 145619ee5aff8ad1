/*
 * Base component that registers itself as a global parameter source while enabled and relocalizes
 * everything when it is newly added; this base version supplies no values.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace I2.Loc
{
	public class RegisterGlobalParameters : MonoBehaviour, ILocalizationParamsManager
	{
		public virtual void OnEnable()
		{
            if (!LocalizationManager.ParamManagers.Contains(this))
            {
			    LocalizationManager.ParamManagers.Add(this);
                LocalizationManager.LocalizeAll(true);
            }
		}

		public virtual void OnDisable()
		{
			LocalizationManager.ParamManagers.Remove(this);
		}

        public virtual string GetParameterValue( string ParamName )
        {
            return null;
        }

    }
}
