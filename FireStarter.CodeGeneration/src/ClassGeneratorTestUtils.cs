/*
 * Configures the TestUtils class generator. Construct parses the Test_BO_TestUtils template with a
 * TemplateParser that calls back into this object. It then rewires the template's
 * FOREACH(BusinessObjects) tag. Each business object gets a child FileReplacement holding a
 * BOClassName value and a nested FOREACH(Props) replacement. Tag values are resolved through
 * GetValueReplacementContent, and collection tags through GetModelElementsCollection.
 */
using System.Collections.Generic;

namespace FireStarter.CodeGeneration
{
    public class ClassGeneratorTestUtils : ClassGenerator
    {
        private readonly string _boProjectName;
        private readonly IList<IModelClass> _modelElements;
        private string _fileContents = "";
        /// <summary>
        /// Replaced entirely by Construct with the parser's result; the initial empty dictionary is
        /// only seen before that.
        /// </summary>
        private IDictionary<string, TagReplacement> _tagReplacements = new Dictionary<string, TagReplacement>(5);

        public ClassGeneratorTestUtils(string className, string projectName, string projectPath, string boProjectName, IList<IModelClass> modelElements)
            : base(className, projectName, projectPath)
        {
            _boProjectName = boProjectName;
            _modelElements = modelElements;
        }

        public string BoProjectName
        {
            get { return _boProjectName; }
        }

        public string FileContents
        {
            get { return _fileContents; }
        }

        public IDictionary<string, TagReplacement> TagReplacements
        {
            get { return _tagReplacements; }
        }

        public override string GetValueReplacementContent(string tagContent)
        {
            // Matching ignores case: "boProjectName" becomes BOPROJECTNAME. Any unknown tag gets
            // the fixed default text.
            string key = tagContent.ToUpper();
            switch (key)
            {
                case "BOPROJECTNAME":
                    return BoProjectName;
                case "PROJECTNAME":
                    return ProjectName;
                default:
                    return "My valid replacementValue";
            }
        }

        public override IList<IModelClass> GetModelElementsCollection(string tagContent)
        {
            // Returns the same list for every tag, so each collection tag iterates over all model
            // classes.
            return _modelElements;
        }

        public override void Construct()
        {
            //get the raw content
            string newFileContents = Templates.Test_BO_TestUtils;

            //get all the placeholders
            var parser = new TemplateParser(this);

            //we get all the tag Replacements
            _tagReplacements = parser.ExtractAllTagReplacements(newFileContents);

            // The key must match the template's tag text exactly; if it is absent, the indexer
            // throws KeyNotFoundException.
            TagReplacement existingCreateBOReplacement = _tagReplacements["<<FOREACH(BusinessObjects):Test.BO.TestUtils.Generated.CreateBO.txt>>"];
            // Throws InvalidCastException if the parser produced any other replacement type for
            // this tag.
            var forEachBoReplacement = (ForEachReplacement)existingCreateBOReplacement.Replacement;
            var childReplacementBO = new FileReplacement("SomeTemplate");
            // Discards the loop body the parser built and substitutes the hand-built file
            // replacement.
            forEachBoReplacement.Replacement = childReplacementBO;
            var replacementValueBOClass = new ValueReplacement_old("<<BOClassName>>");
            replacementValueBOClass.PropName = "BOClassName";
            childReplacementBO.Replacements.Add("<<BOClassName>>", replacementValueBOClass);


            // The per-property body. Each property supplies PropName, and this body is wrapped in
            // a FOREACH(Props) loop inside the per-object replacement.
            var setPropValueReplacement = new SimpleReplacement("SetDefaultBoPropValue");
            var replacementValuePropName = new ValueReplacement_old("<<PropName>>");
            replacementValuePropName.PropName = "PropName";
            setPropValueReplacement.Replacements.Add("<<PropName>>", replacementValuePropName);
            var forEachPropReplacement = new ForEachReplacement("<<FOREACH(Props):SetDefaultBoPropValue>>", setPropValueReplacement);
            childReplacementBO.Replacements.Add("<<FOREACH(Props):SetDefaultBoPropValue>>", forEachPropReplacement);
        }

        public override void Compile()
        {
        }
    }
}
