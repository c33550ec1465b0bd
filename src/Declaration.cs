/*
 * Holds the values a parsed UPPAAL declaration defines: plain variables, bounded integers, arrays
 * whose elements are themselves Array objects, structures and functions. Lookups by name go
 * through Expression.Find, which tries variables, then bounded integers, then arrays.
 * Declaration.Find also tries structures, last. A name found nowhere gives null. Copy and
 * Instantiate give objects whose values change without touching the originals; Body relies on this
 * for its per-run locals and Function.Call for structure parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TASysTest
{
    [Serializable]
    public class Variable
    {
        public VariableType Type;
        public int Value;
        /// <summary>
        /// InitValue is the starting value: Body gives its locals this value at the start of each
        /// run, and SetInitValue puts it back into Value.
        /// </summary>
        public int InitValue;

        public Variable(VariableType type)
        {
            Type = type;
        }

        public void SetInitValue()
        {
            Value = InitValue;
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }

    [Serializable]
    public class BoundedInteger
    {
        public string name;
        public int lowerBound;
        public int upperBound;
        /// <summary>
        /// Null until assigned; Expression.Get reads null as 0.
        /// </summary>
        public int? value;

        public BoundedInteger Copy()
        {
            return new BoundedInteger { name = name, lowerBound = lowerBound, upperBound = upperBound, value = value };
        }
    }

    /// <summary>
    /// An array; each element is an Array holding its value.
    /// </summary>
    [Serializable]
    public class Array
    {
        public string name;
        public UppaalTypes type;
        public Array[] array;
        /// <summary>
        /// Used when this Array is an element; as with bounded integers, Get reads null as 0.
        /// </summary>
        public int? value;

        /// <summary>
        /// Copies nested elements recursively, so writing an element of the copy leaves the
        /// original alone; a null array or null element stays null.
        /// </summary>
        public Array Copy()
        {
            return new Array { name = name, type = type, value = value, array = array?.Select(a => a?.Copy()).ToArray() };
        }
    }

    /// <summary>
    /// An array parameter of a function.
    /// </summary>
    [Serializable]
    public class ArrayDeclaration
    {
        public string name;
        public int[] lengths;
    }

    [Serializable]
    public class Structure
    {
        public string name;
        public string typeName;
        public List<int> types = new List<int>(); // per field: 0 variable, 1 bounded integer, 2 array
        public Dictionary<string, Variable> variables = new Dictionary<string, Variable>();
        public LinkedList<BoundedInteger> boundedInteger = new LinkedList<BoundedInteger>();
        public LinkedList<Array> arrays = new LinkedList<Array>();

        /// <summary>
        /// A new structure named name with copies of these fields.
        /// </summary>
        public Structure Instantiate(string name)
        {
            // Variables keep both Value and InitValue, and bounded integers and arrays are copied,
            // so the new structure's values are its own; the types list is the same object as this
            // one's.
            return new Structure
            {
                name = name,
                types = types,
                variables = variables.ToDictionary(v => v.Key, v => new Variable(v.Value.Type) { Value = v.Value.Value, InitValue = v.Value.InitValue }),
                boundedInteger = new LinkedList<BoundedInteger>(boundedInteger.Select(b => b.Copy())),
                arrays = new LinkedList<Array>(arrays.Select(a => a.Copy()))
            };
        }

        /// <summary>
        /// Only names in variables, boundedInteger and arrays are found; any other name gives null.
        /// </summary>
        public object Find(string name)
        {
            return Expression.Find(name, variables, boundedInteger, arrays);
        }
    }

    /// <summary>
    /// A structure type declared by typedef; its name is the name of the type.
    /// </summary>
    [Serializable]
    public class TypeDef : Structure
    {
    }

    [Serializable]
    public class Declaration
    {
        public Dictionary<string, Variable> variables = new Dictionary<string, Variable>();
        public Dictionary<string, int> initialValues = new Dictionary<string, int>();
        public LinkedList<Function> functions = new LinkedList<Function>();
        public LinkedList<BoundedInteger> boundedInteger = new LinkedList<BoundedInteger>();
        public LinkedList<Array> arrays = new LinkedList<Array>();
        public LinkedList<Structure> structures = new LinkedList<Structure>();
        public List<TypeDef> types = new List<TypeDef>();

        public object Find(string name)
        {
            // A structure is tried only when no variable, bounded integer or array has the name,
            // so one of those would hide a structure of the same name. Null when nothing matches.
            return Expression.Find(name, variables, boundedInteger, arrays) ?? structures.FirstOrDefault(s => s.name == name);
        }
    }
}
