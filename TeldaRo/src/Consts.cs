/*
 * Holds the add-in's version string and build date as shared values.
 */
using System;

namespace TeldaRo
{
    class Consts
    {
        public const string CADDINVERSION = "1.1.0.0";
        /// <summary>
        /// Static readonly because a DateTime cannot be declared const.
        /// </summary>
        public readonly static DateTime CADDINBUILDDATE = new DateTime(2020, 10, 14);

    }
}
