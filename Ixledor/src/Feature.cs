using System;
using System.IO;

internal delegate void ChangeHandler(object source, ChangeEventArgs value);

public delegate void NotifyHandler(object source, NotifyEventArgs value);

/// <summary>
/// Both overloads return an Int32 count from writing the source into the stream.
/// </summary>
internal interface IStreamTransfer
{
  Int32 Transfer(string path, Stream stream);
  Int32 Transfer(byte[] buffer, int offset, int length, Stream stream);
}
internal interface IBinaryWriter
{
  void Write(byte[] data);
  void Write(Int64 value);
  void WriteBlock(byte[] data);
  void Write(byte[] data, Int32 offset, Int32 length);
}
internal interface IStreamAccess
{
  void Write(byte[] buffer, int index, int count);
  int Read(byte[] buffer, int index);
  int ReadByte();
  void WriteByte(byte value);
}
internal interface ITransformer
{
  ChecksumSource Transform(ChecksumSource source, BigNumber number, TransformContext context);
}
internal interface IValueSource
{
  EncodedValue GetValue();
}
internal interface IIdentified
{
  String GetIdentifier();
}
/// <summary>
/// Member order is the declared sequence of states, from never checked through to valid.
/// </summary>
internal enum LicenseState
{
  /// <summary>
  /// This is the first state, it means that the license has never been checked 
  /// </summary>
  NOT_CHECKED,
  /// <summary>
  /// No license was entered yet or the entered license is empty
  /// </summary>
  EMPTY_FIELD,
  /// <summary>
  /// An error occured while communicating with the Ixledor Core
  /// </summary>
  ERROR,
  /// <summary>
  /// The license key has explicitely expired
  /// </summary>
  EXPIRED,
  /// <summary>
  /// The license key will expire soon and we should start telling people about it
  /// </summary>
  SOON_TO_EXPIRE,
  /// <summary>
  /// The license key has implicitely expired but we don't notify the license plugin yet.
  /// This implicit expiration has been made to take into account the time quirks and possible network errors.
  /// </summary>
  GRACE_PERIOD,
  /// <summary>
  /// The license key has implicitely expired and we start notifying the license plugin.
  /// </summary>
  LISTED,
  /// <summary>
  /// The license key is valid
  /// </summary>
  VALID
};
/// <summary>
/// Restore must accept exactly what Serialize produced. GetTypeName must be a name that
/// Preferences.CreateFeature maps back to this type, or the feature is skipped on load.
/// </summary>
public interface ISavedFeature
{
  void Restore(Int32[] args);
  String GetTypeName();
  Int32[] Serialize();
}
