/// <summary>
/// Drop-down item pairing display text with a numeric value; the list shows Text through ToString.
/// </summary>
public class ComboBoxObject
{
	private string m_Text;
	
	private ulong m_Value;
	
	public ComboBoxObject(string text, ulong value)
	{
		m_Text = text;
		m_Value = value;
	}

	public string Text
	{
		get { return m_Text; }
		set { m_Text = value; }
	}

	public ulong Value
	{
		get { return m_Value; }
		set { m_Value = value; }
	}

    public override string ToString()
    {
        return m_Text;
    }
}
