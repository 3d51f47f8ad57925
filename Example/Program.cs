/*
 * Runs a short console example against the asset data layer. It prints the rows that SelectAll
 * returns for account kinds and introduction types. It then inserts an asset type and an account
 * coding, and reads each one back by the Guid its insert returned, so each read must come after
 * its insert.
 */
using System;
using DORSANEX.AssetsDAL;
using DORSANEX.AssetsModel;

// The library's start: a few accounting-setup jobs through the App.config connection (SQLCOM).
Console.OutputEncoding = System.Text.Encoding.UTF8;

Console.WriteLine("Account kinds:");
foreach (var kind in AssetAccKindDAL.SelectAll())
    Console.WriteLine("  " + kind.AssetAccKindCode + " " + kind.AssetAccKindName);

Console.WriteLine("Introduction types:");
foreach (var intro in AssetIntroTypeDAL.SelectAll())
    Console.WriteLine("  " + intro.AssetIntroTypeCode + " " + intro.AssetIntroTypeName);

// The HHmmss suffix gives repeated runs different names, and the three Guid.NewGuid arguments are
// fresh random values.
Guid typeId = AssetsTypeDAL.Insert("Example asset type " + DateTime.Now.ToString("HHmmss"), Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid());
AssetsTypeModel type = AssetsTypeDAL.Select(typeId);
Console.WriteLine("Wrote asset type " + type.AssetsTypeID + ": " + type.AssetsTypeName);

Guid codingId = AssetCodingSanadDAL.Insert(new AssetCodingSanadModel { AssetAccKindCode = 1, AssetIntroTypeCode = 1, GAccId = Guid.NewGuid() });
AssetCodingSanadModel coding = AssetCodingSanadDAL.Select(codingId);
Console.WriteLine("Wrote account coding " + coding.AssetCodingSanadId + " for " + coding.AssetAccKindName + " / " + coding.AssetIntroTypeName);
