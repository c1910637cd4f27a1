/*
 * Extends IGenerator with a setup step taking a DMSolution and a settable class-definitions XML
 * string.
 */
using FireStarterModeller.BO;

namespace FireStarter.CodeGeneration
{
    public interface IMasterGenerator : IGenerator
    {
        void SetupGenerator(DMSolution dmSolution);
        string ClassDefsXml { get; set; }
    }
}
