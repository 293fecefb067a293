/*
 * Tests that drive the configuration dialog view models directly, without any window: each test
 * builds a view model from strings or from files it writes, runs its commands, and checks the
 * strings, lists, dialog results and files it produces. Tests that need files call NewFolder
 * first, so each one works in its own empty temporary folder and no test sees another's files.
 */
using ConfigurationManager.Model;
using ConfigurationManager.ViewModel;
using System;
using System.IO;
using System.Linq;
using Xunit;

public class DialogViewModelTests
{
    /// <summary>
    /// Creates a folder with a random name under the temp path and returns its full path; nothing
    /// deletes it afterwards.
    /// </summary>
    private static string NewFolder()
    {
        return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
    }

    [Fact]
    public void MaskLayersKeepTheShorterListInColumnOrder()
    {
        // The expected strings show the listed layers reordered, so 2,17,5 comes back as 17,2,5,
        // which the test name ties to column order.
        var layers = new MaskLayersViewModel("1,32", "OFF ALL LAYS; ON LAY 2,17,5");
        Assert.Equal("OFF ALL LAYS; ON LAY 17,2,5", layers.GetLayers());
        // Selecting the cell at column 2 of the first row adds layer 3 to the list.
        layers.SelectedCellChanged(layers.Layers[0], 2);
        Assert.Equal("OFF ALL LAYS; ON LAY 17,2,3,5", layers.GetLayers());
        // Invert flips the default to all on and writes the same four layers as the ones switched
        // off.
        layers.InvertCommand.Execute(null);
        Assert.Equal("ON ALL LAYS; OFF LAY 17,2,3,5", layers.GetLayers());
        // On and Off drop the layer list entirely and keep only the all-layers switch.
        layers.OnCommand.Execute(null);
        Assert.Equal("ON ALL LAYS", layers.GetLayers());
        layers.OffCommand.Execute(null);
        Assert.Equal("OFF ALL LAYS", layers.GetLayers());
    }

    [Fact]
    public void OptionMenuChecksTheSavedChoices()
    {
        // The saved choices are given out of order but come back in the order of the available
        // choices, Lines before Splines.
        var menu = new OptionMenuViewModel("Entities", new[] { "Lines", "Arcs", "Splines" }, new[] { "Splines", "Lines" });
        Assert.Equal(new[] { "Lines", "Splines" }, menu.GetChoices());
        menu.InvertCommand.Execute(null);
        Assert.Equal(new[] { "Arcs" }, menu.GetChoices());
        menu.OnCommand.Execute(null);
        Assert.Equal(3, menu.GetChoices().Length);
        menu.OffCommand.Execute(null);
        Assert.Empty(menu.GetChoices());
    }

    [Fact]
    public void SearchPathsReadsAListOrAFile()
    {
        // A value that contains the platform path separator is returned unchanged as a list of
        // paths.
        var inline = "a" + Path.PathSeparator + "b";
        Assert.Equal(inline, new SearchPathsViewModel(inline).GetPaths());

        var folder = NewFolder();
        var searchFile = Path.Combine(folder, "paths.txt");
        // Read as a file name, the text gives one path per line, and the empty middle line is
        // dropped, leaving x and y.
        File.WriteAllText(searchFile, "x\n\ny\n");
        var paths = new SearchPathsViewModel(searchFile);
        Assert.Equal(new[] { "x", "y" }, paths.SearchPaths);
        paths.SelectedPath = "x";
        paths.RemoveCommand.Execute(null);
        // After the selected path is removed, the selection moves to the path that remains.
        Assert.Equal("y", paths.SelectedPath);
        paths.OKCommand.Execute(null);
        Assert.True(paths.DialogResult);
        // OK writes the remaining paths back to the same file and sets DialogResult to true.
        Assert.Equal(new[] { "y" }, File.ReadAllLines(searchFile));
        Assert.Null(paths["SearchFile"]);

        // The indexer returns a validation message for a property name, or null while the value is
        // acceptable: a blank name and a folder name each give their own message.
        paths.SearchFile = " ";
        Assert.Equal("Specify the full name for the search path file.", paths["SearchFile"]);
        paths.SearchFile = folder;
        Assert.Equal("The file name entered is not valid", paths["SearchFile"]);
        // DialogResult is cleared first so that the following check proves OK does nothing while
        // the file name is invalid.
        paths.DialogResult = null;
        paths.OKCommand.Execute(null);
        Assert.Null(paths.DialogResult);
    }

    [Fact]
    public void CatiaFileGivesTheModelAndItsSets()
    {
        var file = Path.Combine(NewFolder(), "input.txt");
        File.WriteAllText(file, "Bracket: Solids, Wires\nHousing: Body, Holes, Axes\n");
        // The model text "2" picks the second line of the file, and Models holds the names before
        // each colon.
        var models = new CatiaFileViewModel(file, "2");
        Assert.Equal(new[] { "Bracket", "Housing" }, models.Models);
        Assert.Equal(2, models.GetModel());

        var sets = new CatiaFileViewModel(file, "2", "Holes");
        Assert.Equal("Holes", sets.GetSets());
        sets.Sets[0].IsSelected = true;
        // Selecting the first set, Body, joins it to the preselected Holes in file order, with
        // commas and no spaces.
        Assert.Equal("Body,Holes", sets.GetSets());
    }

    [Fact]
    public void FileListIsReadEditedAndWritten()
    {
        var listFile = Path.Combine(NewFolder(), "parts.lst");
        File.WriteAllText(listFile, "a.prt\nb.prt\n");
        var unnamed = new ConfigFileListViewModel("*.prt|*.prt", "Parts", "");
        // With an empty list file name, OK leaves DialogResult null.
        unnamed.OKCommand.Execute(null);
        Assert.Null(unnamed.DialogResult);
        var list = new ConfigTemplateListViewModel("*.prt|*.prt", "Parts", listFile);
        Assert.Equal(new[] { "a.prt", "b.prt" }, list.Files);
        list.SelectedFile = "a.prt";
        list.RemoveCommand.Execute(null);
        list.OKCommand.Execute(null);
        Assert.True(list.DialogResult);
        Assert.Equal(listFile, list.TemplateListFile);
        // Removing a.prt and pressing OK rewrites the list file with the single line that remains.
        Assert.Equal(new[] { "b.prt" }, File.ReadAllLines(listFile));
    }

    [Fact]
    public void XmlSelectionListsTheTemplatesFolder()
    {
        var folder = NewFolder();
        foreach (var name in new[] { "b.xml", "a.xml", "c.txt" })
            File.WriteAllText(Path.Combine(folder, name), "");
        // Only the .xml files in the template's folder are listed, sorted by name, so a.xml comes
        // before b.xml and c.txt is left out.
        var selection = new ConfigXMLSelectionViewModel(new ConfigXMLSelectionModel(Path.Combine(folder, "b.xml")));
        Assert.Equal(new[] { "a.xml", "b.xml" }, selection.Templates.Select(f => f.Name));
        Assert.Equal(Path.Combine(folder, "b.xml"), selection.TemplateFile);
        // A template path inside a folder that does not exist makes the model constructor throw.
        Assert.ThrowsAny<Exception>(() => new ConfigXMLSelectionModel(Path.Combine(folder, "missing", "a.xml")));
    }
}
