/*
 * Holds one filter criterion as three strings, a field name, a comparison operator and a value,
 * each read and written through a property with no checks, so any of them may be null. The static
 * constructor calls StartupInitializer.Initialize before the first instance is made or a static
 * member is used. Every instance constructor then calls Bootstrap.Loader.Prepare and after that
 * InitializeInstance with the new object.
 */
using System;


namespace ALLAVEL
{
    public partial class CustomFilterCriteria
    {
        // Field name criteria
        private string fieldName;
        // Comparision operation criteria
        private string comparisonOperator;
        // Value to find on criteria
        private string value;

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public CustomFilterCriteria()
        {
            // Prepare runs before InitializeInstance, so the new object is handed over only after
            // the loader step has run.
            RunMaintenance();
            InitializeInstance(this);
        }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static CustomFilterCriteria()
        {
            InitializeHost();
        }
        /// <summary>
        /// Custom filter name
        /// </summary>
        public string FieldName
        {
            // NoInlining keeps this accessor a real call at run time rather than letting the JIT
            // fold it into the caller.
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return fieldName;
            }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                fieldName = value;
            }
        }
        /// <summary>
        /// Custom filter operator
        /// </summary>
        public string ComparisonOperator
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return comparisonOperator;
            }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                comparisonOperator = value;
            }
        }
        /// <summary>
        /// Comparison operator value
        /// </summary>
        public string Value
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return value;
            }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                // The setter's implicit parameter is named value like the field, so this. is what
                // makes the assignment reach the field; without it the parameter would assign to
                // itself and the field would stay null.
                this.value = value;
            }
        }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void RunMaintenance()
        {
            Bootstrap.Loader.Prepare();
        }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void InitializeHost()
        {
            StartupInitializer.Initialize();
        }
    }
}
