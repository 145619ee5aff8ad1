/*
 * Per-object store of named localization parameters, kept as a serialized list of name/value pairs
 * and searched linearly. Setting a parameter updates the first matching entry or appends a new
 * one. By default it then asks a Localize component on the same object to relocalize with force.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace I2.Loc
{
	public class LocalizationParamsManager : MonoBehaviour, ILocalizationParamsManager
	{
        [Serializable]
        public struct ParamValue
        {
            public string Name;
            public string Value;
        }

        [SerializeField]
        public List<ParamValue> _Params = new List<ParamValue>();

        public string GetParameterValue( string ParamName )
		{
            // Returns null both when no entry matches and when the list is null.
            if (_Params != null)
            {
                for (int i=0, imax=_Params.Count; i<imax; ++i)
                {
                    if (_Params[i].Name == ParamName)
                        return _Params[i].Value;
                }
            }
            return null;
		}

        public void SetParameterValue( string ParamName, string ParamValue, bool localize=true) {
            bool found = false;
            for (int i = 0, imax = _Params.Count; i < imax; ++i)
            {
                if (_Params[i].Name == ParamName)
                {
                    // ParamValue is a struct, so the element is copied, edited and written back;
                    // assigning to _Params[i].Value directly would not compile.
                    ParamValue temp = _Params[i];
                    temp.Value = ParamValue;
                    _Params[i] = temp;
                    found = true;
                    break;
                }
            }

            if (!found)
                _Params.Add(new ParamValue() { Name = ParamName, Value = ParamValue });

            if (localize)
                OnLocalize();
        }

		public void OnLocalize()
		{
            Localize loc = GetComponent<Localize>();
            if (loc != null)
            {
                loc.OnLocalize(true);
            }
		}
	}
}
