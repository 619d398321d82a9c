/*
 * Loads a tree of named models from XML, where each model holds methods and each method holds
 * typed key/value parameters, and looks up a model by name. The string constructor builds a fixed
 * path under a config directory, while SetModelsConfig takes the XML file path directly. Both
 * routes run CommApi.DeSerialize into a ModelsSerialize. Each ModelsConfig constructor that gets
 * far enough stores its instance in a shared static field, so the most recently built one replaces
 * any earlier one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Bridador.BaseStat;
using Bridador.ServerDebugOper;
using System.Xml.Serialization;

namespace Bridador.StatEngine
{
    public class ModelsConfig
    {
        /// <summary>
        /// Overwritten by every constructor that reaches its end, and set to null by
        /// SetModelsConfig when its file is missing.
        /// </summary>
        private static ModelsConfig _modelsConf = null;
        private ModelsSerialize _modelsSerialize = null;
        public ModelsConfig(string strConfigPath)
        {
            if (string.IsNullOrWhiteSpace(strConfigPath))
            {
                BaseServerDebug.yDebugStrTime("主配置文件路径错误：" + strConfigPath);
                return;
            }

            string strModelsConfigPath = "";
            // For example, "C:\Conf" becomes "C:\Conf\Models\ModelsConfig.xml".
            strModelsConfigPath = strConfigPath + "\\Models\\ModelsConfig.xml";
            if (!File.Exists(strModelsConfigPath))
            {
                BaseServerDebug.yDebugStrTime("没有找到路径：" + strModelsConfigPath);
                // Returning here leaves _modelsSerialize null and keeps whatever instance the
                // static field already held.
                return; 
            }

            _modelsSerialize = CommApi.DeSerialize(typeof(ModelsSerialize), strModelsConfigPath) as ModelsSerialize;
            _modelsConf = this;
        }

        public ModelsConfig(ModelsSerialize modelsSerialize)
        {
            _modelsSerialize = modelsSerialize;
            _modelsConf = this;
        }

        /// <summary>
        /// Unlike the string constructor, this takes the full XML file path rather than a config
        /// directory, and a null, empty or missing path clears the shared instance instead of
        /// keeping the old one.
        /// </summary>
        public static void SetModelsConfig(string strConfigPath)
        {
            ModelsSerialize modelsSerialize = null;
            if (string.IsNullOrEmpty(strConfigPath) || !File.Exists(strConfigPath))
            {
                _modelsConf = null;
                return;
            }
            modelsSerialize = CommApi.DeSerialize(typeof(ModelsSerialize), strConfigPath) as ModelsSerialize;
            _modelsConf = new ModelsConfig(modelsSerialize); 
        }

        public Model GetModelByName(string strModelName)
        {
            if (string.IsNullOrEmpty(strModelName)) return null;
            Model modelResult = null; 
            foreach (Model m in _modelsSerialize.Models)
            {
                // The comparison lowercases both sides, so "Sales" matches a model named "SALES".
                // The loop returns the first match in list order, and null when nothing matches.
                if (m.ModelName.ToLower() == strModelName.ToLower())
                {
                    modelResult = m;
                    break;
                }
            }
            return modelResult;
        }
    }

    [Serializable]
    public class ModelsSerialize
    {
        private Models _models = new Models();

        public Models Models
        {
            get { return _models; }
            set { _models = value; }
        }

        /// <summary>
        /// Returns null when the path is blank or when DeSerialize yields null.
        /// </summary>
        public static ModelsSerialize LoadFrom(string strPath)
        {
            if (string.IsNullOrWhiteSpace(strPath)) return null;
            Object ob = CommApi.DeSerialize(typeof(ModelsSerialize), strPath);
            if (ob != null) return (ModelsSerialize)ob;
            return null;
        }

        public static bool SaveTo(ModelsSerialize modelsSerialize, string strPath)
        {
            // A blank path yields false without serializing. Otherwise the result is whatever
            // CommApi.Serialize reports.
            if (string.IsNullOrWhiteSpace(strPath)) return false;
            else return CommApi.Serialize(modelsSerialize, strPath);
        }
    }

    /// <summary>
    /// Typed wrapper over CollectionBase. Its Add, Remove and indexer pass items through the
    /// untyped inner List.
    /// </summary>
    [Serializable]
    public class Models : CollectionBase
    {
        public void Add(Model data)
        {
            this.List.Add(data);
        }
        public void Remove(Model data)
        {
            this.List.Remove(data);
        }

        public Model this[int nIdex]
        {
            // The getter casts the stored item back to Model. An index outside 0..Count-1 throws
            // from the inner list.
            get
            {
                return (Model)this.List[nIdex];
            }
            set
            {
                this.List[nIdex] = value;
            }
        }
    }

    [Serializable]
    public class Model
    {
        /// <summary>
        /// Starts as an empty collection, so a new Model can take methods without a null check
        /// unless the setter assigns null.
        /// </summary>
        private Methods _methods = new Methods();
        public String ModelName { get; set; }
        public Methods Methods
        {
            get { return _methods; }
            set { _methods = value; }
        }
    }

    [Serializable]
    public class Methods : CollectionBase
    {
        public void Add(Method data)
        {
            this.List.Add(data);
        }
        public void Remove(Method data)
        {
            this.List.Remove(data);
        }

        public Method this[int nIdex]
        {
            get
            {
                return (Method)this.List[nIdex];
            }
            set
            {
                this.List[nIdex] = value;
            }
        }
    }

    [Serializable]
    public class Method
    {
        /// <summary>
        /// Starts empty in the same way, so a Method built without parameters still exposes a
        /// usable collection.
        /// </summary>
        private Params _params = new Params();
        public String MethodNo { get; set; }
        public String DllName { get; set; }
        public String ClassName { get; set; }
        public String MethodName { get; set; }
        public String Result { get; set; }
        
        public Params Params
        {
            get { return _params; }
            set { _params = value; }
        }

    }

    [Serializable]
    public class Params : CollectionBase
    {
        public void Add(Param data)
        {
            this.List.Add(data);
        }
        public void Remove(Param data)
        {
            this.List.Remove(data);
        }

        public Param this[int nIndex]
        {
            get
            {
                return (Param)this.List[nIndex];
            }
            set
            {
                this.List[nIndex] = value;
            }
        }
    }

    [Serializable]
    public class Param 
    {
        public String Type { get; set; }
        public String Key { get; set; }
        public String Value { get; set; }
    }
}
