/*
 * An internal class with no members, fields or behaviour of its own.
 */
using System.CodeDom;
using System.CodeDom.Compiler;
using FireStarter.BO.Definitions;

namespace FireStarter.BO.Generation
{
    internal class CodeDomFindByClass
    {
    }
}
