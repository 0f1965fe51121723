/*
 * The constructor prints a greeting and builds a ToLookSynchronisation from seven null arguments,
 * keeping no reference.
 */
using System;
using System.Runtime.CompilerServices;

namespace _synoNor{
    class extra {
        public extra()
        {
            Console.WriteLine("Hello World!");

            _dalsaVio.ToLookSynchronisation s = new _dalsaVio.ToLookSynchronisation(null, null, null, null, null, null, null);
        }
    }
}
