/*
 * Builds the weapon list from the "weapon" nodes under "weapons" in the shared Main.XPath
 * document, tracks the equipped weapon by list index, and registers itself with the save game.
 * Saving writes the current index and then each weapon in list order, and loading reads them back
 * by position in that same order. Level-up events make every weapon recheck whether it is
 * available.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using System.Linq;

public class WeaponManager : Writable,IViewable {
  
  private const string KEY_CURRENTWEAPON = "currentWeapon";
  
  private List<Weapon> weapons = new List<Weapon>();
  private int currentWeaponIndex;

  public WeaponManager(){
    InitWeapons();
    Main.SaveGame.AddToSaves(this);
  }
  
  public void InitWeapons(){    
    weapons.Clear();
    
    // Reset and GoToNext put the shared navigator on "weapons", and Select is evaluated relative
    // to that node.
    Main.XPath.Reset();
		Main.XPath.GoToNext("weapons");
    XPathNodeIterator weaponNodes = Main.XPath.Nav.Select("weapon");
    int index = 0;
    foreach (XPathNavigator weaponNav in weaponNodes) {
      // Numbering follows node order, which ties each weapon to its Props entry.
      Weapon weapon = new Weapon(index++);
      weapon.Init(weaponNav.Clone());
      weapons.Add(weapon);
    }
    
    currentWeaponIndex = 0;
    
    // The levels count is not used; each weapon rechecks its own requirement in MakeAvailable.
    Main.CharacterStatsManager.Level.levelUp += LevelUp;
  }
  
  public void UpdateDescriptions(){
    Main.XPath.Reset();
		Main.XPath.GoToNext("weapons");
    XPathNodeIterator weaponNodes = Main.XPath.Nav.Select("weapon");
    int index = 0;
    foreach (XPathNavigator weaponNav in weaponNodes) {
      // Relies on the nodes being in the same order, and the same number, as when InitWeapons
      // built the list.
      weapons[index].UpdateDescription(weaponNav);
      index++;
    }
  }
  
  void LevelUp(int levels){
    foreach(Weapon weapon in weapons){
      weapon.MakeAvailable();
    }
  }
  
  public override void WriteToXml(XmlWriter xmlWriter) {
    xmlWriter.WriteStartElement(GetWritableType());
    
    xmlWriter.WriteStartAttribute(KEY_CURRENTWEAPON);
    xmlWriter.WriteValue(currentWeaponIndex);
    xmlWriter.WriteEndAttribute();
    
    
    foreach(Weapon weapon in weapons){
      weapon.WriteToXml(xmlWriter);
    }
    
    xmlWriter.WriteEndElement();
  }
  
  public override void ReadFromXml(XmlReader xmlReader) {
    // Read before ReadStartElement, while the reader is still on the manager's start tag.
    currentWeaponIndex = int.Parse(xmlReader.GetAttribute(KEY_CURRENTWEAPON));
    
    xmlReader.ReadStartElement(GetWritableType());
    
    // Weapons are matched to saved elements by position, and each one logs an error if the id
    // differs.
    foreach(Weapon weapon in weapons){
      weapon.ReadFromXml(xmlReader);
    }
    
    xmlReader.ReadEndElement();
  }

  public List<Weapon> Weapons{
    get { return weapons; }
  }

  public Weapon CurrentWeapon{
    get { return weapons[currentWeaponIndex]; }
  }
  
  public void EquipWeapon(int index){
    currentWeaponIndex = index;
  }

  public Weapon GetWeapon(string id){
    // Returns null when no weapon has this id.
    return weapons.Find(x=>x.Id == id);
  }

  public void View(){
    //nothing
  }

  public bool Viewed{
    get {
      //require all weapons viewed
      return weapons.FindAll(x=>x.Viewed).Count == weapons.Count;
    }
  }
}
