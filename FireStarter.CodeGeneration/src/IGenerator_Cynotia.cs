/*
 * Contract for generators that have separate Construct and Generate steps, such as
 * BoTestProjectGenerator.
 */
namespace FireStarter.CodeGeneration
{
    public interface IGenerator_Cynotia
    {
        void Generate();
        void Construct();
    }
}
