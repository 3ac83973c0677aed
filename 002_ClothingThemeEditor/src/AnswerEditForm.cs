/*
 * Edits a caller's combo box items as the lines of a multiline text box. On load, each item
 * becomes one line. OK replaces every item with the current lines, and cancel closes without
 * touching the combo box.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace ClothingThemeEditor
{
    public partial class AnswerEditForm : Form
    {
        public AnswerEditForm(ComboBox answerCB)
        {
            InitializeComponent();
            Debug.Assert(answerCB != null);
            m_answerCB = answerCB;
        }

        private void AnswerEditForm_Load(object sender, EventArgs e)
        {
            int count = m_answerCB.Items.Count;
            String[] answerArray = new String[count];
            for (int i = 0; i < count; i ++ )
            {
                // The cast requires every item to be a string; any other item type throws
                // InvalidCastException here.
                answerArray[i] = (String)m_answerCB.Items[i];
            }
            textBox1.Lines = answerArray;
        }

        private void Canclebutton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            // Every line, blank ones included, is added back, so empty strings can become items.
            m_answerCB.Items.Clear();
            String[] answerArray = textBox1.Lines;
            foreach (string answer in answerArray)
            {
                m_answerCB.Items.Add(answer);
            }

            Close();
        }
 
        private ComboBox m_answerCB;
    }
}
