/*
 * Registers the mob definition attached to this object into MobOriginalData.dict on Awake,
 * creating the static containers if needed. It does this only while an object tagged StartScene
 * exists.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Collections.Generic;
using ExtensionMethods;
using CodeStage.AntiCheat.ObscuredTypes;

    public class MobOriginalDataLoader : MonoBehaviour {
        public MobOriginalData mobData;

        private void Awake()
        {
            GameObject StartScene = GameObject.FindGameObjectWithTag("StartScene");
            if (StartScene == null)
            {
                return;
            }
            if (MobOriginalData.dict == null)
            {
                MobOriginalData.dict = new System.Collections.Generic.Dictionary<string, MobOriginalData>();
            }
            if (MobOriginalData.list == null)
            {
                MobOriginalData.list = new System.Collections.Generic.List<MobOriginalData>();
            }

            // Dictionary.Add throws if another loader has already registered the same id.
            MobOriginalData.dict.Add(mobData.id, mobData);
        }

    }
