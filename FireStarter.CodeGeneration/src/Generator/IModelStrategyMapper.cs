/*
 * Declares a lookup that returns a generation strategy for a given model element type.
 */
using System;

namespace FireStarter.CodeGeneration.Generator
{
    public interface IModelStrategyMapper
    {
        IGenerationStrategy GetStrategy(Type modelElementType);
    }
}
