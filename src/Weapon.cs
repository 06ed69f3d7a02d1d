/*
 * Each weapon holds the player's progress on it (upgrade level, unlocked, available, new-item
 * flag), which is saved to and read back from XML attributes. Its stats (damage, prices, model,
 * required level) come from the Props.WEAPON_PROPS entry picked by the index given at
 * construction. Init reads the type and localized text from an XPath node, and that type also
 * serves as the Id, the icon name and the identity checked when a save is loaded. A weapon is
 * available once its stored flag is set or the character reaches the required level; MakeAvailable
 * records this and marks the weapon new until View is called.
 */
using UnityEngine;
using System.Xml;
using System.Xml.XPath;

public class Weapon : Writable,IViewable  {
  private const string KEY_ID = "id";
  private const string KEY_UPGRADELEVEL = "level";
  private const string KEY_UNLOCKED = "unlocked";
  private const string KEY_AVAILABLE = "available";
  private const string KEY_NEWITEM = "newItem";

  private int index;
  private string type;
  private string name;
  private string description;
  private int level;
  private bool unlocked;
  private bool newItem;
  private bool available;

  /// <summary>
  /// index picks the Props.WEAPON_PROPS entry for every stat getter, so it has to match the
  /// position of this weapon's node among its siblings.
  /// </summary>
  public Weapon(int index){
    this.index = index;
  }
  
  public void Init(XPathNavigator xpathNav){
    XpathHelper xpath = new XpathHelper(xpathNav);
    type = xpath.GetAttribute("type");
    UpdateDescription(xpathNav);
    // The hammer starts unlocked without Buy, but ReadFromXml later replaces unlocked with the
    // saved value.
    if(type == "hammer") this.unlocked = true;
  }
  
  public void UpdateDescription(XPathNavigator xpathNav){
    XpathHelper xpath = new XpathHelper(xpathNav);
    name = xpath.GetLang("name");
    description = xpath.GetLang("feature");
  }
  
  /// <summary>
  /// Writes one element with five attributes, and ReadFromXml parses the same keys, so the key
  /// names have to stay in sync.
  /// </summary>
  public override void WriteToXml(XmlWriter xmlWriter) {
    xmlWriter.WriteStartElement(GetWritableType());
    
    xmlWriter.WriteStartAttribute(KEY_ID);
      xmlWriter.WriteValue(Id);
    xmlWriter.WriteEndAttribute();
    
    xmlWriter.WriteStartAttribute(KEY_UPGRADELEVEL);
      xmlWriter.WriteValue(level);
    xmlWriter.WriteEndAttribute();
    
    xmlWriter.WriteStartAttribute(KEY_UNLOCKED);
      xmlWriter.WriteValue(unlocked);
    xmlWriter.WriteEndAttribute();
    
    xmlWriter.WriteStartAttribute(KEY_AVAILABLE);
      xmlWriter.WriteValue(available);
    xmlWriter.WriteEndAttribute();
    
    xmlWriter.WriteStartAttribute(KEY_NEWITEM);
      xmlWriter.WriteValue(newItem);
    xmlWriter.WriteEndAttribute();
    
    xmlWriter.WriteEndElement();
  }
  
  /// <summary>
  /// Attributes are read while the reader is still on the start tag. A wrong id only logs an error,
  /// and the values are still loaded into this weapon.
  /// </summary>
  public override void ReadFromXml(XmlReader xmlReader) {
    string id = xmlReader.GetAttribute(KEY_ID);
    if(Id != id){
      Debug.LogError("Can't match weapon Id "+Id+". Wrong order?");
    }
    
    level = int.Parse(xmlReader.GetAttribute(KEY_UPGRADELEVEL));
    unlocked = bool.Parse(xmlReader.GetAttribute(KEY_UNLOCKED));
    available = bool.Parse(xmlReader.GetAttribute(KEY_AVAILABLE));
    newItem = bool.Parse(xmlReader.GetAttribute(KEY_NEWITEM));
    
    // Moves the reader past this weapon's start tag so the next sibling element can be read.
    xmlReader.ReadStartElement(GetWritableType());
  }

  public string Id {
    get { return type; }
  }
  
  public string Type {
    get { return type; }
  }

  public string Name {
    get { return name; }
  }
  
  public string Description {
    get {
      // Until the weapon is available, the label's "{0}" is replaced by the required level; for
      // example, required level 5 puts "5" into the label.
      return IsAvailable? description:Props.LABEL_UnlocksAtLevel.Replace("{0}",Props.WEAPON_PROPS[index].requiredLevel.ToString()); }
  }

  public int Damage {
    get { return Props.WEAPON_PROPS[index].damage[level]; }
  }
  
  public int UpgradeDamage {
    // Reads the next entry in the damage table, so callers need level below MaxLevel.
    get { return Props.WEAPON_PROPS[index].damage[level+1]; }
  }

  public Props.WeaponAttrProps[] AttributeProps {
    get { return Props.WEAPON_PROPS[index].attribute_props; }
  }

  public string Icon {
    get { return "weapon_"+type; }
  }
  
  public string Model {
    get { return Props.WEAPON_PROPS[index].model; }
  }
  
  public bool IsAvailable {
    // True when the stored flag is set or the character level is at least requiredLevel; level 4
    // against a requirement of 5 gives false unless available is already set.
    get { return available || !(Main.CharacterStatsManager.Level.Level < Props.WEAPON_PROPS[index].requiredLevel) ; }
  }
  
  public bool Unlocked {
    get { return unlocked; }
  }
  
  public int Level {
    get { return level; }
  }
  
  public int MaxLevel {
    // The damage array has one entry per level: with 4 entries, levels run 0 to 3 and MaxLevel is
    // 3.
    get { return Props.WEAPON_PROPS[index].damage.Length-1; }
  }
  
  public int Price {
    get { return Props.WEAPON_PROPS[index].price; }
  }
  
  public int UpgradePrice {
    get { return Props.WEAPON_PROPS[index].upgradeprice[level]; }
  }
  
  public void MakeAvailable(){
    // Acts only the first time the requirement is met, so a weapon that has been viewed is not
    // flagged as new again.
    if(IsAvailable && !available){
      available = true;
      newItem = true;
    }
  }
  
  public void Buy() {
    unlocked = true;
  }
  
  public void Upgrade(){
    level++;
    // The achievement is counted on the upgrade that lands exactly on MaxLevel.
    if(level == MaxLevel){
      Main.AchievementManager.AddValue("WEAPON_MAXED", 1);
    }
  }

  public void Equip(){
    Main.WeaponManager.EquipWeapon(index);
    Main.AchievementManager.Equipped_Weapon(Id);
  }

  public void View(){
    newItem = false;
  }

  public bool Viewed{
    get { return !newItem; }
  }
}
