/*
 * Takes an options table view model through one full cycle against the definition loaded from
 * Definition.xml in the working folder: it loads user options from an XML file, edits a value,
 * stores and reads the options back, then reloads and resets them, checking option values and the
 * reload and reset flags at each step. Option looks up one option by page name and option name and
 * throws unless each name matches exactly once.
 */
using ConfigurationManager.Model;
using ConfigurationManager.ViewModel;
using System.IO;
using System.Linq;
using Xunit;

public class OptionsTableTests
{
    private static ConfigPageDataModel Option(IConfigDefinition definition, string page, string name)
    {
        return definition.Pages.Single(p => p.Name == page).Options.Single(o => o.Name == name);
    }

    [Fact]
    public void UserOptionsAreLoadedStoredAndReadBack()
    {
        var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        var maskFile = Path.Combine(folder, "mask.xml");
        var userFile = Path.Combine(folder, "user.xml");
        // The user file holds an unknown option and an unknown page, and its Mask page names a
        // mask file that does not exist yet.
        File.WriteAllText(userFile, "<UserOptions><Page Name=\"General\"><Data Name=\"Title\" Command=\"Bracket\"/>"
            + "<Data Name=\"Entities\" Command=\"Lines,Circles\"/><Data Name=\"Unknown\" Command=\"x\"/><Data Name=\"Version\" Command=\"3\"/></Page>"
            + "<Page Name=\"Nowhere\"><Data Name=\"Title\" Command=\"y\"/></Page>"
            + "<Page Name=\"Mask\"><Data Name=\"MaskFile\" Command=\"" + maskFile + "\"/></Page></UserOptions>");
        var definition = new ConfigDefinition("Definition.xml");
        var table = new OptionsTableControlViewModel(definition);
        var changes = 0;
        // PageChanged is counted: loading raises it once, and the single edit below raises it once
        // more.
        table.PageChanged += () => changes++;

        table.SetUserOptions(new UserOptions(userFile));
        Assert.Equal(1, changes);
        Assert.Equal("Bracket", Option(definition, "General", "Title").Value);
        // The saved value "Lines,Circles" is expected back as "Lines,Arcs".
        Assert.Equal("Lines,Arcs", Option(definition, "General", "Entities").Value);
        Assert.Equal("3", Option(definition, "General", "Version").Value);
        // CanReload stays false straight after loading and turns true only after an option is
        // edited.
        Assert.False(table.CanReload());

        Option(definition, "Mask", "Prefix").Value = "P-";
        Assert.Equal(2, changes);
        Assert.True(table.CanReload());

        var stored = new UserOptions(Path.Combine(folder, "stored.xml"));
        Assert.True(table.StoreUserOptions(stored));
        stored.Save();
        var readBack = new UserOptions(stored.Name);
        // Only Title and MaskFile end up in the stored file; the Prefix value on the Mask page is
        // written to the file that MaskFile names instead.
        Assert.Equal(new[] { "General:Title=Bracket", "Mask:MaskFile=" + maskFile },
            readBack.Pages.SelectMany(p => p.Data.Select(d => p.Name + ":" + d.Name + "=" + d.Command)));
        Assert.Equal("P-", new UserOptions(maskFile).Pages.Single().Data.Single(d => d.Name == "Prefix").Command);

        table.Reload();
        // Reload discards the edit, and loading the stored options brings Prefix back by reading
        // it from the mask file.
        Assert.Equal("", Option(definition, "Mask", "Prefix").Value);
        Assert.False(table.CanReload());
        table.SetUserOptions(readBack);
        Assert.Equal("P-", Option(definition, "Mask", "Prefix").Value);
        Assert.Equal("Bracket", Option(definition, "General", "Title").Value);

        Assert.True(table.CanReset());
        table.Reset();
        Assert.False(table.CanReset());
        // Reset returns each option to its definition default, for example Title to "Untitled" and
        // MaskFile to empty.
        Assert.Equal("Untitled", Option(definition, "General", "Title").Value);
        Assert.Equal("", Option(definition, "Mask", "MaskFile").Value);
    }
}
