/*
 * Reads one card secret's id, name, term type and value, description and points from a JSON
 * dictionary; the properties have private setters and only the constructor assigns them.
 */
namespace Quavibex.Models
{
  public class CardSecret  {
    public long secretId { get; private set; }
    public string secretName { get; private set; }
    public long secretTermType { get; private set; }
    public long secretTermValue { get; private set; }
    public string secretDescription { get; private set; }
    public long secretPt { get; private set; }


    public CardSecret(JsonDictionary jsonDictionary) {
      // With a null dictionary every property stays at its default, 0 for numbers and null for
      // strings.
      if( jsonDictionary == null )
        return;

      secretId = jsonDictionary.GetValue("secret_id", (long)0 );
      secretName = jsonDictionary.GetValue( "secret_name", string.Empty );
      secretTermType = jsonDictionary.GetValue( "secret_term_type", (long)0 );
      secretTermValue = jsonDictionary.GetValue( "secret_term_value", (long)0 );
      secretDescription = jsonDictionary.GetValue( "secret_description", string.Empty );
      secretPt = jsonDictionary.GetValue( "secret_pt", (long)0 );
    }
  }
  }
