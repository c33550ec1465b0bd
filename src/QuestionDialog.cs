/*
 * Builds a fixed-size dialog whose answer comes back through DialogResult, with Enter meaning Yes
 * and Escape meaning No.
 */
using System.Drawing;
using System.Windows.Forms;

// Yes/No question before a run from trace; value holds the number of last steps

namespace TASysTest
{
    public class QuestionDialog : Form
    {
        public TextBox value;

        public QuestionDialog(string kind)
        {
            Text = "Question";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MinimizeBox = false;
            MaximizeBox = false;
            TopMost = true;
            ClientSize = new Size(320, 110);
            // The kind is shown in capitals, so "trace" gives "Save a TRACE of the last N steps?".
            var label = new Label { Text = "Save a " + kind.ToUpper() + " of the last N steps?", Location = new Point(12, 12), AutoSize = true };
            var labelN = new Label { Text = "N =", Location = new Point(12, 42), AutoSize = true };
            // N is preset to 10 and not checked here, so the caller must parse the text and handle
            // anything that is not a number.
            value = new TextBox { Text = "10", Location = new Point(50, 39), Width = 60 };
            // A button with a DialogResult closes a dialog opened by ShowDialog and makes
            // ShowDialog return that value.
            var yes = new Button { Text = "Yes", DialogResult = DialogResult.Yes, Location = new Point(152, 72) };
            var no = new Button { Text = "No", DialogResult = DialogResult.No, Location = new Point(233, 72) };
            Controls.AddRange(new Control[] { label, labelN, value, yes, no });
            AcceptButton = yes;
            CancelButton = no;
        }
    }
}
