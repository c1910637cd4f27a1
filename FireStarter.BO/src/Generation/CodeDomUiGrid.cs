using System.CodeDom;
using System.CodeDom.Compiler;
using FireStarter.BO.Definitions;

namespace FireStarter.BO.Generation
{
    internal class CodeDomUiGrid : CodeDomUiBase
    {
        public CodeDomUiGrid(CodeDomProvider codeDomProvider, string uiAssemblyName, string uiClassName, DefClass defClass)
			: base(codeDomProvider, uiAssemblyName, uiClassName, defClass)
        {
        }

        protected override CodeCompileUnit GetCodeCompileUnit()
		{
            CodeNamespace ctrlNamespace;
            CodeTypeDeclaration classType;
            var compileUnit = GetUiStubCompileUnit(" -> This code serves as example code for the user interface. This class will not be regenerated.", out ctrlNamespace, out classType);

            //create a section to hold the grid and other controls
            var gridField = new CodeMemberField("IReadOnlyGridControl", "_grid");
            classType.Members.Add(gridField);

            // The same field object goes to both builders, so every generated reference uses one
            // name.
            var constructor = GetConstructorCodeDom(gridField);
            classType.Members.Add(constructor);

            var setFormMethod = GetSetFormMethodCodeDom(gridField);
            classType.Members.Add(setFormMethod);

            return compileUnit;
        }

        private CodeMemberMethod GetSetFormMethodCodeDom(CodeMemberField gridField)
        {
            var setFormMethod = new CodeMemberMethod();
            setFormMethod.Name = "SetForm";
            setFormMethod.Parameters.Add(new CodeParameterDeclarationExpression("IFormHabanero", "form"));
            setFormMethod.Attributes = MemberAttributes.Public;

            var classTypeReference = new CodeTypeReference(_defClass.ClassName);
            // Emits roughly BusinessObjectCollection<ClassName> boCollection =
            // Broker.GetBusinessObjectCollection<ClassName>(""); with the class name taken from
            // the definition.
            CodeVariableDeclarationStatement collectionDeclaration = new CodeVariableDeclarationStatement(new CodeTypeReference("BusinessObjectCollection", new[] { classTypeReference }), "boCollection");
            CodeMethodReferenceExpression collectionMethodReferenceExpression = new CodeMethodReferenceExpression(new CodeTypeReferenceExpression("Broker"), "GetBusinessObjectCollection", new[] { classTypeReference });
            collectionDeclaration.InitExpression = new CodeMethodInvokeExpression(collectionMethodReferenceExpression, new CodePrimitiveExpression(""));
            setFormMethod.Statements.Add(collectionDeclaration);

            //_grid.SetBusinessObjectCollection(boCollection);
            var gridReferenceExpression = GetFieldReference(gridField);
            // Refers to boCollection by name only, so the string must match the variable declared
            // above.
            var gridSetBoCollInvoke = new CodeMethodInvokeExpression(gridReferenceExpression, "SetBusinessObjectCollection", new CodeVariableReferenceExpression("boCollection"));
            setFormMethod.Statements.Add(gridSetBoCollInvoke);
            return setFormMethod;
        }

        private CodeConstructor GetConstructorCodeDom(CodeMemberField gridField)
        {
            var constructor = new CodeConstructor();
            constructor.Attributes = MemberAttributes.Public;

            var controlFactoryExpression = GetControlFactoryExpression();
	        // The target is a method reference that is not invoked, so ControlFactory is written
	        // as a plain member: _grid =
	        // GlobalUIRegistry.ControlFactory.CreateReadOnlyGridControl().
	        var createGrid = new CodeMethodInvokeExpression(controlFactoryExpression, "CreateReadOnlyGridControl");
            var initGridCtrl = new CodeAssignStatement(GetFieldReference(gridField), createGrid);
            constructor.Statements.Add(initGridCtrl);

            var layoutmanager = new CodeVariableDeclarationStatement("BorderLayoutManager", "manager");
			// The layout manager is created over this control, and the next statement adds the
			// grid to it.
			layoutmanager.InitExpression = new CodeMethodInvokeExpression(controlFactoryExpression, "CreateBorderLayoutManager", new CodeThisReferenceExpression());
			constructor.Statements.Add(layoutmanager);

			// Centre is read as a field of the nested type BorderLayoutManager.Position, giving
			// manager.AddControl(this._grid, BorderLayoutManager.Position.Centre).
			var addManager = new CodeMethodInvokeExpression(new CodeVariableReferenceExpression("manager"), "AddControl", GetFieldReference(gridField), new CodeFieldReferenceExpression(new CodeTypeReferenceExpression("BorderLayoutManager.Position"), "Centre"));
			constructor.Statements.Add(addManager);
			return constructor;
		}

		/// <summary>
		/// Builds the GlobalUIRegistry.ControlFactory expression that both constructor calls use as
		/// their target.
		/// </summary>
		private CodeMethodReferenceExpression GetControlFactoryExpression()
		{
			var globalRegistryTypeRef = new CodeTypeReference("GlobalUIRegistry");
			return new CodeMethodReferenceExpression(new CodeTypeReferenceExpression(globalRegistryTypeRef), "ControlFactory");
		}

        private CodeFieldReferenceExpression GetFieldReference(CodeMemberField codeMemberField)
        {
            // Qualifies the field with this, so generated statements always address the instance
            // field.
            return new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), codeMemberField.Name);
        }
    }
}
