using System.ServiceProcess;
using BELBEVIO.Simple;
using Xunit;

public class InstallerTests
{
    [Fact]
    public void InstallsAnAutomaticLocalSystemServiceNamedAfterLitmonWhateverProcessInstallsIt()
    {
        var installers = new SimpleServiceInstaller().Installers;
        // Relies on the process installer coming first and the service installer second.
        var process = (ServiceProcessInstaller)installers[0];
        var service = (ServiceInstaller)installers[1];

        Assert.Equal(ServiceAccount.LocalSystem, process.Account);
        Assert.Equal(ServiceStartMode.Automatic, service.StartType);
        Assert.Equal("litmon", service.ServiceName);
        Assert.Equal(service.ServiceName, service.DisplayName);
        // The description is the path of the assembly holding SimpleService.
        Assert.Equal(typeof(SimpleService).Assembly.Location, service.Description);
        Assert.Equal(service.ServiceName, new SimpleService().ServiceName);
    }
}
