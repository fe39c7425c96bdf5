/*
 * Wraps one key in the iCloud key-value store and caches its value in memory. Get returns the
 * cached value, which stays at the type's default (false or 0) until Load reads the stored value.
 * Set updates the cache and writes through to the store together.
 */
using UnityEngine;
using SBiCloudKVSPlugin;
 
public abstract class PersistedProperty {
  protected string keyName;

  public abstract void Load();

  public PersistedProperty(string keyName) {
    this.keyName = keyName;
  }
}

public class PersistedBoolProperty : PersistedProperty {
  private bool value;

  public PersistedBoolProperty(string keyName) : base(keyName) {
  }

  public override void Load() {
    value = iCloudKVS.GetBool(keyName); 
  }

  public bool Get() {
    return value;
  }

  public void Set(bool newValue) {
    value = newValue;
    iCloudKVS.SetBool(keyName, newValue);
  }
}

public class PersistedIntProperty : PersistedProperty {
  private int value;

  public PersistedIntProperty(string keyName) : base(keyName) {
  }

  public override void Load() {
    value = iCloudKVS.GetInt(keyName); 
  }

  public int Get() {
    return value;
  }

  public void Set(int newValue) {
    value = newValue;
    iCloudKVS.SetInt(keyName, newValue);
  }
}
