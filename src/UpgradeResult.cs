/*
 * Successful is 1, while the error results run from 512 to 516.
 */
namespace Omron.Drives.Db
{
    public enum UpgradeResult
    {
        Successful = 1,
        NotAnUpgradeFile = 512,
        UpgradeIncompatible = 513,
        UpgradeAlreadyInstalled = 514,
        UpgradeOperationError = 515,
        GeneralFileError = 516,
    }
}
