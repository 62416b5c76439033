/*
 * Provides one editable row of a keyword visual script: a label, a keyword drop-down, up to four
 * argument text boxes and a delete button. Parse reads a CONDITION or ACTION script line and finds
 * its keyword. It checks the line against a syntax pattern built from Module1's keyword table and
 * fills the boxes. ToString rebuilds the line from the selected keyword and the box contents.
 * Choosing a keyword in the drop-down runs Update, which fills the boxes with argument hints. The
 * m_Parsing flag keeps those hints from overwriting parsed values, and m_Valid decides whether
 * ToString rebuilds the line or returns the stored text.
 */
namespace EoCPlugin
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;

    /// <summary>
    /// Each instance is bound to one ScriptType and to its owning editor at construction; the
    /// editor is used only to remove this row when its delete button is clicked.
    /// </summary>
    public class KeywordVisualScriptItem : UserControl
    {
        /// <summary>
        /// Row number shown in the label, and passed to the editor when the row deletes itself.
        /// </summary>
        private int m_Id;

        /// <summary>
        /// Fixed at construction; it picks the keyword list, the CONDITION or ACTION prefix and the
        /// label letter.
        /// </summary>
        private ScriptType m_Type;

        /// <summary>
        /// Keyword in effect, set by FillComboBox, Update or a successful Parse, and written out by
        /// ToString.
        /// </summary>
        private FunctionType m_FunctionType;

        private KeywordVisualScriptEditor m_Editor;

        /// <summary>
        /// Last script line, either the input of Parse or the line ToString built. It is returned
        /// as-is while the row is invalid, and Error() shows it when given no message.
        /// </summary>
        private string m_Text;

        /// <summary>
        /// Condition and action keywords in drop-down order. A drop-down index is used directly as
        /// an index into one of these lists, so they must keep the order in which FillComboBox adds
        /// them.
        /// </summary>
        private List<FunctionType> m_Conditions;

        private List<FunctionType> m_Actions;

        /// <summary>
        /// True while Parse runs, so selection changes made during parsing do not let Update
        /// replace the parsed arguments with hints.
        /// </summary>
        private bool m_Parsing;
        /// <summary>
        /// False after a failed parse; ToString then returns m_Text instead of rebuilding the line.
        /// </summary>
        private bool m_Valid;

        private Label lblId;

        private ComboBox cbKeyword;

        private Button btnDelete;

        /// <summary>
        /// Holds the argument boxes in column order, which ToString relies on when pairing boxes
        /// with syntax markers.
        /// </summary>
        private TableLayoutPanel tlpParams;

        private Container components;

        /// <summary>
        /// Setting the id also rewrites the label, for example c3 : for a condition row and a3 :
        /// for an action row. lblId is created in InitializeComponent, so the id can be set once
        /// the constructor has finished.
        /// </summary>
        public int Id
        {
            set
            {
                this.m_Id = value;
                if (this.m_Type == ScriptType.Condition)
                {
                    this.lblId.Text = "c" + value + " :";
                    return;
                }

                this.lblId.Text = "a" + value + " :";
            }
            get
            {
                return this.m_Id;
            }
        }

        public ScriptType Type
        {
            get
            {
                return this.m_Type;
            }
        }

        /// <summary>
        /// Action rows use the ACTION prefix and the action list; Condition rows use CONDITION and
        /// the condition list.
        /// </summary>
        public enum ScriptType
        {
            Action,
            Condition
        }

        /// <summary>
        /// Member names are the script keywords. Their text is matched in script lines, looked up
        /// in the keyword table and shown in the drop-down, so renaming a member changes all three.
        /// Drop-down order comes from the lists filled in the constructor, not from these numeric
        /// values.
        /// </summary>
        public enum FunctionType
        {
            AddTalent = 35,
            QuestClose = 34,
            QuestAdd = 33,
            QuestUpdate = 32,
            SetLocalStringFlag = 31,
            SetNodeFlag = 30,
            JumpToNode = 29,
            SetRandomFlagInRange = 28,
            SetRandomFlag = 27,
            RemoveItemTemplates = 26,
            AddItemTemplates = 25,
            RemoveAttitude = 24,
            AddAttitude = 23,
            RemovePartyGold = 22,
            AddPartyGold = 21,
            RemoveGoldFlag = 20,
            RemoveGold = 19,
            AddGold = 18,
            SetCharacterFlag = 17,
            StartDialog = 16,
            SetLocalFlag = 15,
            SetFlag = 14,
            HasAbility = 13,
            PartyMemberWithTalentInRange = 12,
            HasTalent = 11,
            HasItemTemplate = 10,
            IsActorPresent = 9,
            IsPartyGold = 8,
            IsPlayerGoldFlag = 7,
            IsPlayerGold = 6,
            HasMetParty = 5,
            IsCharacterFlag = 4,
            IsInGroup = 3,
            HasMet = 2,
            IsLocalFlag = 1,
            IsFlag = 0
        }

        /// <summary>
        /// Text box that selects its whole text on each click, so a hint or value can be overtyped
        /// at once.
        /// </summary>
        public class OneClickTextBox : TextBox
        {
            public OneClickTextBox()
            {
                // If subscribing fails, the half-built box is disposed before the exception is
                // rethrown.
                try
                {
                    this.Click += OnClick;
                }
                catch
                {
                    base.Dispose(true);
                    throw;
                }
            }

            private void OnClick(object sender, EventArgs e)
            {
                this.SelectionStart = 0;
                this.SelectionLength = base.Text.Length;
            }
        }

        /// <summary>
        /// The lists are filled before InitializeComponent and Reset because Reset fills the
        /// drop-down from them. The selection made there raises the change event while m_Parsing is
        /// false, so Update shows the argument hints of the first keyword. Any failure disposes the
        /// control and rethrows.
        /// </summary>
        public KeywordVisualScriptItem(ScriptType type, KeywordVisualScriptEditor editor)
        {
            this.m_Type = type;
            this.m_Editor = editor;
            this.m_Conditions = new List<FunctionType>();
            this.m_Actions = new List<FunctionType>();
            this.m_Parsing = false;
            this.m_Valid = true;
            try
            {
                this.m_Conditions.Add(FunctionType.IsFlag);
                this.m_Conditions.Add(FunctionType.IsLocalFlag);
                this.m_Conditions.Add(FunctionType.HasMet);
                this.m_Conditions.Add(FunctionType.IsInGroup);
                this.m_Conditions.Add(FunctionType.IsCharacterFlag);
                this.m_Conditions.Add(FunctionType.HasMetParty);
                this.m_Conditions.Add(FunctionType.IsPlayerGold);
                this.m_Conditions.Add(FunctionType.IsPlayerGoldFlag);
                this.m_Conditions.Add(FunctionType.IsPartyGold);
                this.m_Conditions.Add(FunctionType.IsActorPresent);
                this.m_Conditions.Add(FunctionType.HasItemTemplate);
                this.m_Conditions.Add(FunctionType.HasTalent);
                this.m_Conditions.Add(FunctionType.PartyMemberWithTalentInRange);
                this.m_Conditions.Add(FunctionType.HasAbility);
                this.m_Actions.Add(FunctionType.SetFlag);
                this.m_Actions.Add(FunctionType.SetLocalFlag);
                this.m_Actions.Add(FunctionType.StartDialog);
                this.m_Actions.Add(FunctionType.SetCharacterFlag);
                this.m_Actions.Add(FunctionType.AddGold);
                this.m_Actions.Add(FunctionType.RemoveGold);
                this.m_Actions.Add(FunctionType.RemoveGoldFlag);
                this.m_Actions.Add(FunctionType.AddPartyGold);
                this.m_Actions.Add(FunctionType.RemovePartyGold);
                this.m_Actions.Add(FunctionType.AddAttitude);
                this.m_Actions.Add(FunctionType.RemoveAttitude);
                this.m_Actions.Add(FunctionType.AddItemTemplates);
                this.m_Actions.Add(FunctionType.RemoveItemTemplates);
                this.m_Actions.Add(FunctionType.SetRandomFlag);
                this.m_Actions.Add(FunctionType.SetRandomFlagInRange);
                this.m_Actions.Add(FunctionType.JumpToNode);
                this.m_Actions.Add(FunctionType.SetNodeFlag);
                this.m_Actions.Add(FunctionType.SetLocalStringFlag);
                this.m_Actions.Add(FunctionType.QuestUpdate);
                this.m_Actions.Add(FunctionType.QuestAdd);
                this.m_Actions.Add(FunctionType.QuestClose);
                this.m_Actions.Add(FunctionType.AddTalent);
                this.InitializeComponent();
                this.Reset();
            }
            catch
            {
                base.Dispose(true);
                throw;
            }
        }

        /// <summary>
        /// Reset refills the drop-down after m_Parsing is set, so its selection event leaves the
        /// boxes alone. The first keyword in list order whose name appears as a whole word after a
        /// leading ACTION or CONDITION wins; the word boundaries keep HasMet from matching inside
        /// HasMetParty. Example: ACTION SetFlag("A", 1) picks SetFlag, cuts out the text between
        /// the first ( and the first ), reduces it to A,1 and splits it into two arguments.
        /// </summary>
        public void Parse(string text)
        {
            this.m_Parsing = true;
            this.m_Text = text;
            this.Reset();

            FunctionType function = FunctionType.IsFlag;
            bool found = false;
            if (this.m_Type == ScriptType.Action)
            {
                foreach (FunctionType action in this.m_Actions)
                {
                    if (Regex.IsMatch(text, "^ACTION.*\\b" + action.ToString() + "\\b(.*)"))
                    {
                        function = action;
                        found = true;
                        break;
                    }
                }
            }
            else
            {
                foreach (FunctionType condition in this.m_Conditions)
                {
                    if (Regex.IsMatch(text, "^CONDITION.*\\b" + condition.ToString() + "\\b(.*)"))
                    {
                        function = condition;
                        found = true;
                        break;
                    }
                }
            }

            // No keyword was recognised, so Error() shows the whole line in a disabled box and
            // marks the row invalid; ToString then returns the line unchanged.
            if (!found)
            {
                // Could not find function
                this.Error();
                this.m_Parsing = false;
            }
            else
            {
                var definition = this.GetDefinition(function);
                var syntax = this.GetSyntax(function);
                // IndexOf returns -1 when a parenthesis is absent. With no ) end is -1 while start
                // is at least 0, so the end < start test also catches a ) that comes before the
                // first (.
                int start = text.IndexOf("(") + 1;
                int end = text.IndexOf(")");
                if (end < start)
                {
                    this.Error("ERROR IN SYNTAX: " + definition);
                    this.m_Parsing = false;
                    return;
                }
                string argList = text.Substring(start, end - start);
                // Whitespace outside quoted values is removed and then quotes are dropped. For
                // example, ("My Flag", 5) becomes My Flag,5.
                argList = Regex.Replace(argList, "\\s+(?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)", "");
                argList = argList.Replace("\"", "");
                string[] args = argList.Split(new char[]
                {
                    ','
                });
                // In the resulting pattern, each $ needs a quoted value and each # needs digits;
                // see SyntaxToRegex.
                string rsyntax = this.SyntaxToRegex(syntax);
                // The layout checked here and the argument count decide whether the line is
                // valid. The split arguments above are used to fill the boxes.
                if (Regex.IsMatch(text, rsyntax) && syntax.Split(',').Length == args.Length)
                {
                    // A keyword without arguments gives an empty list that still splits into one
                    // element. The count check therefore passes against a syntax line with no
                    // commas, and a single disabled empty box is shown.
                    if (argList == "")
                    {
                        this.SetParams("", false);
                    }
                    else
                    {
                        // One to four arguments map onto the SetParams overload of the same size,
                        // so the boxes show the parsed values.
                        switch (args.Length - 1)
                        {
                            case 0:
                                this.SetParams(args[0]);
                                break;
                            case 1:
                                this.SetParams(args[0], args[1]);
                                break;
                            case 2:
                                this.SetParams(args[0], args[1], args[2]);
                                break;
                            case 3:
                                this.SetParams(args[0], args[1], args[2], args[3]);
                                break;
                        }
                    }
                    // Selecting the keyword raises the change event while m_Parsing is still true,
                    // so Update is skipped and the parsed values stay. The flag is cleared only
                    // after this.
                    this.cbKeyword.SelectedItem = function.ToString();
                    this.m_FunctionType = function;
                    this.m_Parsing = false;
                    this.m_Valid = true;
                }
                else
                {
                    this.Error("ERROR IN SYNTAX: " + definition);
                    this.m_Parsing = false;
                }
            }
        }

        /// <summary>
        /// Argument markers come from the syntax line: the text inside its first parentheses is
        /// split on commas, and box i is wrapped in double quotes when marker i is $. Example: for
        /// a keyword whose markers are $,# and whose boxes hold A and 1, the result is ACTION
        /// name("A",1). The built line is also stored in m_Text.
        /// </summary>
        public override string ToString()
        {
            if (!this.m_Valid)
            {
                return this.m_Text;
            }

            string text = "";
            if (this.m_Type == ScriptType.Condition)
            {
                text += "CONDITION ";
            }
            else
            {
                text += "ACTION ";
            }

            text += this.m_FunctionType.ToString();
            string syntax = this.GetSyntax(this.m_FunctionType);
            int start = syntax.IndexOf("(") + 1;
            int end = syntax.IndexOf(")");
            string argList = syntax.Substring(start, end - start);
            argList = Regex.Replace(argList, "\\s+", "");
            string[] args = argList.Split(new char[]
            {
                ','
            });
            text += "(";
            // Boxes are read in column order. A keyword without arguments has one empty box and a
            // marker list holding one empty entry, which yields ().
            int count = tlpParams.Controls.Count;
            for (int i = 0; i < count; i++)
            {
                if (tlpParams.Controls[i] is OneClickTextBox t)
                {
                    if (i > 0)
                    {
                        text += ",";
                    }
                    if (args[i] == "$")
                    {
                        text += "\"";
                    }
                    text += t.Text;
                    if (args[i] == "$")
                    {
                        text += "\"";
                    }
                }
            }
            text += ")";
            this.m_Text = text;
            return text;
        }

        /// <summary>
        /// Disposes the components container when one exists.
        /// </summary>
        private void DisposeComponents()
        {
            Container container = this.components;
            if (container != null)
            {
                container.Dispose();
            }
        }

        /// <summary>
        /// Refills the drop-down for this row's type and re-enables it, undoing the disabled state
        /// left by Error.
        /// </summary>
        private void Reset()
        {
            this.FillComboBox();
            this.cbKeyword.Enabled = true;
        }

        /// <summary>
        /// Appends an UNKNOWN entry and selects it, so the drop-down no longer shows a real
        /// keyword. It then shows msg, or the raw m_Text when msg is null, in one disabled box.
        /// Setting m_Valid to false makes ToString give back m_Text, so a line that fails to parse
        /// is kept as written.
        /// </summary>
        private void Error(string msg)
        {
            this.cbKeyword.Enabled = false;
            this.cbKeyword.Items.Add("UNKNOWN");
            this.cbKeyword.SelectedIndex = this.cbKeyword.Items.Count - 1;
            if (msg == null)
            {
                this.SetParams(this.m_Text, false);
            }
            else
            {
                this.SetParams(msg, false);
            }
            this.m_Valid = false;
        }

        private void Error()
        {
            this.Error(null);
        }

        /// <summary>
        /// Runs only outside Parse. Argument names come from the definition line and their kinds
        /// from the syntax line, matched by position, with $ shown as String and # as Number.
        /// Example: definition names Flag,Value with syntax markers $,# give the boxes Flag
        /// (String) and Value (Number). An empty definition list gives one disabled empty box.
        /// </summary>
        private void Update(FunctionType type)
        {
            if (!this.m_Parsing)
            {
                this.m_FunctionType = type;
                var definition = this.GetDefinition(type);
                var syntax = this.GetSyntax(type);
                int defStart = definition.IndexOf("(") + 1;
                int defEnd = definition.IndexOf(")");
                string defArgList = definition.Substring(defStart, defEnd - defStart);
                defArgList = Regex.Replace(defArgList, "\\s+", "");
                if (defArgList == "")
                {
                    this.SetParams("", false);
                }
                else
                {
                    string[] defArgs = defArgList.Split(new char[]
                    {
                        ','
                    });
                    int syntaxStart = syntax.IndexOf("(") + 1;
                    int syntaxEnd = syntax.IndexOf(")");
                    string defValList = syntax.Substring(syntaxStart, syntaxEnd - syntaxStart);
                    defValList = Regex.Replace(defValList, "\\s+", "");
                    defValList = defValList.Replace("$", "String").Replace("#", "Number");
                    string[] defValues = defValList.Split(new char[]
                    {
                        ','
                    });
                    // The number of definition names picks the overload. The syntax line must hold
                    // at least as many markers, since defValues is read at the same positions.
                    switch (defArgs.Length - 1)
                    {
                        case 0:
                            {
                                string p = defArgs[0] + " (" + defValues[0] + ")";
                                this.SetParams(p);
                                break;
                            }
                        case 1:
                            {
                                string p = defArgs[0] + " (" + defValues[0] + ")";
                                string p2 = defArgs[1] + " (" + defValues[1] + ")";
                                this.SetParams(p, p2);
                                break;
                            }
                        case 2:
                            {
                                string p = defArgs[0] + " (" + defValues[0] + ")";
                                string p2 = defArgs[1] + " (" + defValues[1] + ")";
                                string p3 = defArgs[2] + " (" + defValues[2] + ")";
                                this.SetParams(p, p2, p3);
                                break;
                            }
                        case 3:
                            {
                                string p = defArgs[0] + " (" + defValues[0] + ")";
                                string p2 = defArgs[1] + " (" + defValues[1] + ")";
                                string p3 = defArgs[2] + " (" + defValues[2] + ")";
                                string p4 = defArgs[3] + " (" + defValues[3] + ")";
                                this.SetParams(p, p2, p3, p4);
                                break;
                            }
                    }
                }
            }
        }

        /// <summary>
        /// Clearing the items may raise the selection event with index -1, which the handler
        /// ignores. Selecting index 0 picks the first keyword, and m_FunctionType is set by parsing
        /// that item's name back into the enum.
        /// </summary>
        private void FillComboBox()
        {
            this.cbKeyword.Items.Clear();
            if (this.m_Type == ScriptType.Action)
            {
                foreach (FunctionType type in this.m_Actions)
                {
                    this.cbKeyword.Items.Add(type.ToString());
                }
            }
            else
            {
                foreach (FunctionType type2 in this.m_Conditions)
                {
                    this.cbKeyword.Items.Add(type2.ToString());
                }
            }
            if (this.cbKeyword.Items.Count > 0)
            {
                this.cbKeyword.SelectedIndex = 0;
                this.m_FunctionType = (FunctionType)Enum.Parse(typeof(FunctionType), this.cbKeyword.Items[0].ToString());
            }
        }

        /// <summary>
        /// Replaces all boxes and column styles. Each box whose text parses as an int gets 10
        /// percent of the width, and the remaining boxes share what is left equally.
        /// </summary>
        private void SetParams(string p1, string p2, string p3, string p4)
        {
            this.tlpParams.SuspendLayout();
            this.tlpParams.Controls.Clear();
            this.tlpParams.ColumnStyles.Clear();
            OneClickTextBox oneClickTextBox = new OneClickTextBox();
            oneClickTextBox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            oneClickTextBox.Text = p1;
            this.tlpParams.Controls.Add(oneClickTextBox, 0, 0);
            OneClickTextBox oneClickTextBox2 = new OneClickTextBox();
            oneClickTextBox2.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            oneClickTextBox2.Text = p2;
            this.tlpParams.Controls.Add(oneClickTextBox2, 1, 0);
            OneClickTextBox oneClickTextBox3 = new OneClickTextBox();
            oneClickTextBox3.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            oneClickTextBox3.Text = p3;
            this.tlpParams.Controls.Add(oneClickTextBox3, 2, 0);
            OneClickTextBox oneClickTextBox4 = new OneClickTextBox();
            oneClickTextBox4.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            oneClickTextBox4.Text = p4;
            this.tlpParams.Controls.Add(oneClickTextBox4, 3, 0);
            var numericCount = 0;
            var value = 0;
            var isNumber1 = int.TryParse(p1, out value);
            var isNumber2 = int.TryParse(p2, out value);
            var isNumber3 = int.TryParse(p3, out value);
            var isNumber4 = int.TryParse(p4, out value);
            if (isNumber1)
            {
                numericCount++;
            }
            if (isNumber2)
            {
                numericCount++;
            }
            if (isNumber3)
            {
                numericCount++;
            }
            if (isNumber4)
            {
                numericCount++;
            }
            // Example: one numeric value gives 10 percent and three columns of (100 - 10) / 3 = 30
            // percent. Math.Max keeps the divisor at least 1 when all four values are numeric.
            var width = (100.0 - numericCount * 10.0) / Math.Max(1, 4 - numericCount);
            this.tlpParams.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, (float)(isNumber1 ? 10.0 : width)));
            this.tlpParams.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, (float)(isNumber2 ? 10.0 : width)));
            this.tlpParams.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, (float)(isNumber3 ? 10.0 : width)));
            this.tlpParams.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, (float)(isNumber4 ? 10.0 : width)));
            this.tlpParams.ResumeLayout(true);
        }

        /// <summary>
        /// Three-box form of the same layout; one numeric value gives 10 percent and two columns of
        /// (100 - 10) / 2 = 45 percent.
        /// </summary>
        private void SetParams(string p1, string p2, string p3)
        {
            this.tlpParams.SuspendLayout();
            this.tlpParams.Controls.Clear();
            this.tlpParams.ColumnStyles.Clear();
            OneClickTextBox oneClickTextBox = new OneClickTextBox();
            oneClickTextBox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            oneClickTextBox.Text = p1;
            this.tlpParams.Controls.Add(oneClickTextBox, 0, 0);
            OneClickTextBox oneClickTextBox2 = new OneClickTextBox();
            oneClickTextBox2.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            oneClickTextBox2.Text = p2;
            this.tlpParams.Controls.Add(oneClickTextBox2, 1, 0);
            OneClickTextBox oneClickTextBox3 = new OneClickTextBox();
            oneClickTextBox3.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            oneClickTextBox3.Text = p3;
            this.tlpParams.Controls.Add(oneClickTextBox3, 2, 0);
            var numericCount = 0;
            var value = 0;
            var isNumber1 = int.TryParse(p1, out value);
            var isNumber2 = int.TryParse(p2, out value);
            var isNumber3 = int.TryParse(p3, out value);
            if (isNumber1)
            {
                numericCount++;
            }
            if (isNumber2)
            {
                numericCount++;
            }
            if (isNumber3)
            {
                numericCount++;
            }
            var width = (100.0 - numericCount * 10.0) / Math.Max(1, 3 - numericCount);
            this.tlpParams.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, (float)(isNumber1 ? 10.0 : width)));
            this.tlpParams.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, (float)(isNumber2 ? 10.0 : width)));
            this.tlpParams.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, (float)(isNumber3 ? 10.0 : width)));
            this.tlpParams.ResumeLayout(true);
        }

        /// <summary>
        /// Two-box form; each box is 10 percent when its text parses as an int and 50 percent
        /// otherwise.
        /// </summary>
        private void SetParams(string p1, string p2)
        {
            this.tlpParams.SuspendLayout();
            this.tlpParams.Controls.Clear();
            this.tlpParams.ColumnStyles.Clear();
            OneClickTextBox oneClickTextBox = new OneClickTextBox();
            oneClickTextBox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            oneClickTextBox.Text = p1;
            this.tlpParams.Controls.Add(oneClickTextBox, 0, 0);
            OneClickTextBox oneClickTextBox2 = new OneClickTextBox();
            oneClickTextBox2.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            oneClickTextBox2.Text = p2;
            this.tlpParams.Controls.Add(oneClickTextBox2, 1, 0);
            var value = 0;
            this.tlpParams.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, int.TryParse(p1, out value) ? 10f : 50f));
            this.tlpParams.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, int.TryParse(p2, out value) ? 10f : 50f));
            this.tlpParams.ResumeLayout(true);
        }

        /// <summary>
        /// Shows a single full-width box. enabled is false for the hint of an argument-free keyword
        /// and for error text, so those cannot be edited.
        /// </summary>
        private void SetParams(string p1, bool enabled)
        {
            this.tlpParams.SuspendLayout();
            this.tlpParams.Controls.Clear();
            this.tlpParams.ColumnStyles.Clear();
            OneClickTextBox oneClickTextBox = new OneClickTextBox();
            oneClickTextBox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            oneClickTextBox.Text = p1;
            this.tlpParams.Controls.Add(oneClickTextBox, 0, 0);
            this.tlpParams.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            this.tlpParams.ResumeLayout(true);
            oneClickTextBox.Enabled = enabled;
        }

        /// <summary>
        /// Shows a single full-width box that can be edited.
        /// </summary>
        private void SetParams(string p1)
        {
            this.SetParams(p1, true);
        }

        /// <summary>
        /// Scans the first 38 entries of the syntax lines from Module1 and returns the first one
        /// whose text contains the keyword name. Matching is by substring, so where one name is
        /// part of another, such as HasMet and HasMetParty or RemoveGold and RemoveGoldFlag, the
        /// entry found first in table order is returned. Returns UNKNOWN SYNTAX when nothing
        /// matches.
        /// </summary>
        private unsafe string GetSyntax(FunctionType type)
        {
            sbyte** table = Module1.GetSyntaxLines(Module1.KeywordTable);
            for (int i = 0; i < 38; i++)
            {
                string entry = new string(table[i]);
                if (entry.Contains(type.ToString()))
                {
                    string result = entry;
                    return result;
                }
            }
            return "UNKNOWN SYNTAX";
        }

        /// <summary>
        /// Runs the same scan over the definition lines. The text up to and including the CONDITION
        /// or ACTION prefix (10 or 7 characters) is cut off according to this row's type, leaving
        /// the keyword and its argument names.
        /// </summary>
        private unsafe string GetDefinition(FunctionType type)
        {
            sbyte** table = Module1.GetDefinitionLines(Module1.KeywordTable);
            for (int i = 0; i < 38; i++)
            {
                string entry = new string(table[i]);
                if (entry.Contains(type.ToString()))
                {
                    if (this.m_Type == ScriptType.Condition)
                    {
                        string result = entry.Substring(entry.IndexOf("CONDITION ") + 10);
                        return result;
                    }
                    else
                    {
                        string result = entry.Substring(entry.IndexOf("ACTION ") + 7);
                        return result;
                    }
                }
            }
            return "UNKNOWN DEFINITION";
        }

        /// <summary>
        /// Parentheses are escaped, $ becomes a non-empty double-quoted value and # a run of
        /// digits, each with optional surrounding whitespace; all other characters are used as
        /// written. Because # allows digits only, a minus sign or decimal point does not match. The
        /// pattern is unanchored, so Parse accepts it anywhere in the line.
        /// </summary>
        private string SyntaxToRegex(string syntax)
        {
            return syntax
                .Replace("(", Regex.Escape("("))
                .Replace(")", Regex.Escape(")"))
                .Replace("$", "\\s*\".+\"\\s*")
                .Replace("#", "\\s*\\d+\\s*");
        }

        /// <summary>
        /// Builds the row layout and wires the drop-down and delete handlers. The drop-down is
        /// list-only, so a keyword can be chosen only from its items.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(KeywordVisualScriptItem));
            this.lblId = new Label();
            this.cbKeyword = new ComboBox();
            this.btnDelete = new Button();
            this.tlpParams = new TableLayoutPanel();
            base.SuspendLayout();
            this.lblId.AutoSize = true;
            this.lblId.Location = new Point(3, 6);
            this.lblId.Name = "lblId";
            this.lblId.Size = new Size(25, 13);
            this.lblId.TabIndex = 0;
            this.lblId.Text = "c1 :";
            this.cbKeyword.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbKeyword.FormattingEnabled = true;
            this.cbKeyword.Location = new Point(44, 2);
            this.cbKeyword.Name = "cbKeyword";
            this.cbKeyword.Size = new Size(129, 21);
            this.cbKeyword.TabIndex = 1;
            this.cbKeyword.SelectedIndexChanged += new EventHandler(this.OnCbKeywordSelectedIndexChanged);
            this.btnDelete.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
            this.btnDelete.Image = (Image)resources.GetObject("btnDelete.Image");
            this.btnDelete.Location = new Point(497, 1);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new Size(32, 23);
            this.btnDelete.TabIndex = 3;
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new EventHandler(this.OnBtnDeleteClick);
            this.tlpParams.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            this.tlpParams.ColumnCount = 4;
            this.tlpParams.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33333f));
            this.tlpParams.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33333f));
            this.tlpParams.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33333f));
            this.tlpParams.Location = new Point(179, 2);
            this.tlpParams.Name = "tlpParams";
            this.tlpParams.RowCount = 1;
            this.tlpParams.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            this.tlpParams.Size = new Size(312, 21);
            this.tlpParams.TabIndex = 4;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.Controls.Add(this.tlpParams);
            base.Controls.Add(this.btnDelete);
            base.Controls.Add(this.cbKeyword);
            base.Controls.Add(this.lblId);
            this.MinimumSize = new Size(534, 26);
            base.Name = "KeywordVisualScriptItem";
            base.Size = new Size(534, 26);
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        /// <summary>
        /// Asks the owning editor to remove the row with this Id.
        /// </summary>
        private void OnBtnDeleteClick(object sender, EventArgs e)
        {
            this.m_Editor.RemoveItem(this.Id);
        }

        /// <summary>
        /// Maps the drop-down index to the keyword list of this row's type and passes the keyword
        /// to Update. Negative indexes, which mean no selection, are ignored.
        /// </summary>
        private void OnCbKeywordSelectedIndexChanged(object sender, EventArgs e)
        {
            int selectedIndex = this.cbKeyword.SelectedIndex;
            if (selectedIndex >= 0)
            {
                if (this.m_Type == ScriptType.Condition && selectedIndex < this.m_Conditions.Count)
                {
                    this.Update(this.m_Conditions[selectedIndex]);
                }
                else if (selectedIndex < this.m_Actions.Count)
                {
                    this.Update(this.m_Actions[selectedIndex]);
                }
            }
        }

        /// <summary>
        /// When disposing is true, the component container is released first, and base disposal
        /// still runs if that throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.DisposeComponents();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }
}
