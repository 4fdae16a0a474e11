using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

public class MainFormTests
{
    /// <summary>
    /// Acts as a user would: fills the first text box, clicks the form's only button, then pumps
    /// messages until the second box shows an AI response or 30 seconds pass.
    /// </summary>
    static string Ask(string question)
    {
        var form = new MainForm();
        form.Show();
        var boxes = form.Controls.OfType<TextBox>().ToArray();
        boxes[0].Text = question;
        form.Controls.OfType<Button>().Single().PerformClick();
        var limit = DateTime.Now.AddSeconds(30);
        // A timeout also ends the loop, so the caller gets whatever text is there.
        while (!boxes[1].Text.Contains("AI Response") && DateTime.Now < limit)
            Application.DoEvents();
        form.Close();
        return boxes[1].Text;
    }

    [Fact]
    public void MatchingQuestionShowsRowAndAnswer()
    {
        string row = "SQLite is a small, self-contained SQL database engine that stores a whole database in one file.";
        string output = Ask("SQLite");
        Assert.Contains("📚 Retrieved Knowledge:\n" + row, output);
        // The response echoes the whole prompt: the knowledge row first, then the question.
        Assert.Contains("🤖 AI Response:\nYou asked: Use this knowledge: " + row + " \nAnswer the user's question: SQLite", output);
    }

    [Fact]
    public void UnmatchedQuestionShowsNoData()
    {
        Assert.Contains("No relevant data found.", Ask("zebra"));
    }
}
