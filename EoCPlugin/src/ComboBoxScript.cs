/// <summary>
/// Drop-down item pairing display text with a string value; the list shows Text through ToString.
/// </summary>
public class ComboBoxScript
{
	private string m_Text;
	
	private string m_Value;

	public ComboBoxScript(string text, string value)
	{
		m_Text = text;
		m_Value = value;
	}

	public string Text
	{
		get { return m_Text; }
		set { m_Text = value; }
	}

	public string Value
	{
		get { return m_Value; }
		set { m_Value = value; }
	}

	public override string ToString()
	{
		return m_Text;
	}
}
