/*
 * Plain holder of progress values for IProgress users; every property keeps what is assigned, and
 * UpdateLinkToFolder only sets LinkToFolder.
 */
using System;
using TORBENIX.Basics;
using System.Runtime.CompilerServices;

namespace TORBENIX.Function
{
    public class MyProgress : IProgress
    {
        public double DetailProgress { get; set; }
        public double Progress { get; set; }
        public double ExportRate { get; set; }
        public bool UserCancel { get; set; }
        public string LinkToFolder { get; set; }

        public void UpdateLinkToFolder(string folder)
        {
            LinkToFolder = folder;
        }
    }
}
