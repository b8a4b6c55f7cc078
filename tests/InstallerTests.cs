using System.Diagnostics;
using System.Reflection;
using System.ServiceProcess;
using BELBEVIO.Simple;
using Xunit;

public class InstallerTests
{
    [Fact]
    public void InstallsAnAutomaticLocalSystemServiceNamedAfterTheRunningProcess()
    {
        var installers = new SimpleServiceInstaller().Installers;
        var process = (ServiceProcessInstaller)installers[0];
        var service = (ServiceInstaller)installers[1];

        Assert.Equal(ServiceAccount.LocalSystem, process.Account);
        Assert.Equal(ServiceStartMode.Automatic, service.StartType);
        Assert.Equal(Process.GetCurrentProcess().ProcessName, service.ServiceName);
        Assert.Equal(service.ServiceName, service.DisplayName);
        Assert.Equal(Assembly.GetEntryAssembly().Location, service.Description);
        Assert.Equal(service.ServiceName, new SimpleService().ServiceName);
    }
}
