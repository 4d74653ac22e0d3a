/*
 * Gathers file-system paths into static lists that persist between calls. Start keeps only the
 * arguments that exist as a file or directory. StartNew tags the direct files and subdirectories
 * of the first argument. ProcessDirectory appends every file under a directory tree to PdfsUri.
 * Start clears PdfsUri but ProcessDirectory does not, so running ProcessDirectory after Start
 * extends Start's result.
 */
using DalvaRio.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

public static class RecursiveFileProcessor
{
    public static List<string> PdfsUri = new List<string>();
    public static List<TypeOfArchive> typeOfArchives = new List<TypeOfArchive>();
    public static void Start(String[] args)
    {
        // Clearing first makes each call replace the earlier selection instead of adding to it.
        PdfsUri.Clear();
        foreach (var item in args)
        {
            if (System.IO.File.Exists(item))
            {
                PdfsUri.Add(item);

            }
            else if (System.IO.Directory.Exists(item))
            {                
                PdfsUri.Add(item);
            }
        }
    }
    public static void StartNew(String[] args)
    {
        string[] directories = System.IO.Directory.GetFiles(args.FirstOrDefault());
        foreach (string directory in directories)
        {
            // Type is the text after the last dot, so "a.tar.gz" gives "gz", while a path with no
            // dot gives the whole path.
            typeOfArchives.Add(new TypeOfArchive()
            {   Name=directory,
                Type = directory.Split('.').LastOrDefault()
            }) ;
        }
        string[] dirs = System.IO.Directory.GetDirectories(args.FirstOrDefault());
        foreach (string directory in dirs)
        {
            typeOfArchives.Add(new TypeOfArchive()
            {   Name=directory,
                Type= "dir"
            });
        }

    }
    // Process all files in the directory passed in, recurse on any directories 
    // that are found, and process the files they contain.
    public static void ProcessDirectory(string targetDirectory)
    {
        // Process the list of files found in the directory.
        string[] fileEntries = Directory.GetFiles(targetDirectory);
        foreach (string fileName in fileEntries)
        {
            PdfsUri.Add(fileName);
        }
        // Recurse into subdirectories of this directory.
        string[] subdirectoryEntries = Directory.GetDirectories(targetDirectory);
        // Each directory's own files are added before any files from its subdirectories, so the
        // list is built depth-first.
        foreach (string subdirectory in subdirectoryEntries)
            ProcessDirectory(subdirectory);
    }

    public static void ProcessFile(string path)
    {
    }
}
