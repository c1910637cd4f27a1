/*
 * Default key implementation. The constructor starts KeyProperties as an empty list, and only this
 * assembly can replace that list.
 */
using System.Collections.Generic;

namespace FireStarter.CodeGeneration
{
    public class ModelKey: IModelKey
    {
        public ModelKey()
        {
            KeyProperties = new List<IModelProperty>();
        }
        
        public IModelElement Parent { get; set; }
        
        public string KeyName { get; set; }
        
        public IList<IModelProperty> KeyProperties { get; internal set; }
    }
}
