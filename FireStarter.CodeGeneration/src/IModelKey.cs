/*
 * A named key made up of an ordered list of model properties.
 */
using System.Collections.Generic;
namespace FireStarter.CodeGeneration
{
    public interface IModelKey : IModelElement
    {
        string KeyName { get; set; }

        IList<IModelProperty> KeyProperties { get; }
    }
}
