// Stand-in for the AjaxControlToolkit package, which no package registry here serves:
// only what the DORLERO extenders use, written from their calls.
namespace AjaxControlToolkit {
	using System;

	/// <summary>The client behaviour type of an extender and the embedded script that declares it.</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ClientScriptResourceAttribute : Attribute {
		public ClientScriptResourceAttribute(string componentType, string resourcePath) {
			ComponentType = componentType;
			ResourcePath = resourcePath;
		}

		public string ComponentType { get; private set; }

		public string ResourcePath { get; private set; }
	}

	/// <summary>A script the extender names as needed; the behaviours here need none, so it is not acted on.</summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequiredScriptAttribute : Attribute {
		public RequiredScriptAttribute(Type extenderType) {
			ExtenderType = extenderType;
		}

		public Type ExtenderType { get; private set; }
	}

	/// <summary>A property sent to the client behaviour.</summary>
	[AttributeUsage(AttributeTargets.Property)]
	public sealed class ExtenderControlPropertyAttribute : Attribute {
	}

	/// <summary>The name under which a property is sent to the client behaviour.</summary>
	[AttributeUsage(AttributeTargets.Property)]
	public sealed class ClientPropertyNameAttribute : Attribute {
		public ClientPropertyNameAttribute(string propertyName) {
			PropertyName = propertyName;
		}

		public string PropertyName { get; private set; }
	}

	/// <summary>Marks a property the extender needs set.</summary>
	[AttributeUsage(AttributeTargets.Property)]
	public sealed class RequiredPropertyAttribute : Attribute {
	}
}
