/*
 * A Windows Forms window answers a typed question in two steps. It pulls one matching text row
 * from a local SQLite database, then sends that text with the question to an HTTP generate
 * endpoint on localhost. Each step's result is appended to the output box.
 */
using System;
using System.Data.SQLite;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using RestSharp;

public class MainForm : Form
{
    private TextBox inputTextBox;
    private Button askButton;
    private TextBox outputTextBox;

    public MainForm()
    {
        Text = "RAG AI Assistant (Ollama + SQLite)";
        Size = new Size(600, 400);

        inputTextBox = new TextBox { Location = new Point(20, 20), Width = 400 };
        Controls.Add(inputTextBox);

        askButton = new Button { Text = "Ask", Location = new Point(440, 18), Width = 100 };
        askButton.Click += AskButton_Click;
        Controls.Add(askButton);

        outputTextBox = new TextBox { Location = new Point(20, 60), Width = 520, Height = 250, Multiline = true, ScrollBars = ScrollBars.Vertical };
        Controls.Add(outputTextBox);
    }

    /// <summary>
    /// The database lookup runs synchronously before the first await, so only the HTTP call happens
    /// without holding up the form.
    /// </summary>
    private async void AskButton_Click(object sender, EventArgs e)
    {
        string query = inputTextBox.Text;
        if (string.IsNullOrWhiteSpace(query))
        {
            MessageBox.Show("Please enter a question.");
            return;
        }

        outputTextBox.Text = "🔍 Searching for relevant knowledge...";
        string knowledge = GetRelevantText(query);
        outputTextBox.Text += "\n📚 Retrieved Knowledge:\n" + knowledge;

        // If no row matched, the fallback message from GetRelevantText is passed on as the
        // knowledge text.
        string aiPrompt = $"Use this knowledge: {knowledge} \nAnswer the user's question: {query}";
        string response = await GenerateResponseAsync(aiPrompt);

        outputTextBox.Text += "\n\n🤖 AI Response:\n" + response;
    }

    private string GetRelevantText(string query)
    {
        using (SQLiteConnection conn = new SQLiteConnection("Data Source=knowledge.db;Version=3;"))
        {
            conn.Open();
            // A random order with a limit of one returns a single match, which may differ between
            // identical questions.
            using (SQLiteCommand cmd = new SQLiteCommand("SELECT content FROM knowledge WHERE content LIKE @query ORDER BY RANDOM() LIMIT 1", conn))
            {
                // Wrapping the query in % on both sides matches it anywhere in the content, so
                // "cat" also matches "concatenate".
                cmd.Parameters.AddWithValue("@query", "%" + query + "%");
                // ExecuteScalar gives null when no row matches, which selects the fallback string.
                return cmd.ExecuteScalar()?.ToString() ?? "No relevant data found.";
            }
        }
    }

    private async Task<string> GenerateResponseAsync(string prompt)
    {
        RestClient client = new RestClient();
        var request = new RestRequest("http://localhost:11434/api/generate", Method.Post);
        request.AddHeader("Content-Type", "application/json");
        // With stream set to false, the server replies with one JSON object instead of a series of
        // chunks.
        request.AddJsonBody(new { model = "llama3.2", prompt = prompt, stream = false });

        var response = await client.ExecuteAsync(request);
        // Failures come back as message text rather than exceptions, so the click handler shows
        // them as the response.
        if (!response.IsSuccessful)
        {
            return "❌ Error: " + response.ErrorMessage;
        }

        try
        {
            // A missing "response" key gives the fallback text, and unparsable content is returned
            // raw with the parse error.
            return JObject.Parse(response.Content)["response"]?.ToString() ?? "No response from AI.";
        }
        catch (Exception jsonEx)
        {
            return "❌ JSON Parse Error: " + jsonEx.Message + "\nRaw Response: " + response.Content;
        }
    }

    /// <summary>
    /// Windows Forms requires the UI thread to run in a single-threaded apartment.
    /// </summary>
    [STAThread]
    public static void Main()
    {
        Application.EnableVisualStyles();
        Application.Run(new MainForm());
    }
}
