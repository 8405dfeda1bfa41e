// Stands in for the DirectX diagnostic report (dxdiag), which runs on Windows only: it fails
// plainly, and the support request leaves the system information out.
using System;

public static class DxDiagReport
{
    public static string BackupAndReadXML()
    {
        throw new NotSupportedException("The system information (dxdiag) is not available here.");
    }
}
