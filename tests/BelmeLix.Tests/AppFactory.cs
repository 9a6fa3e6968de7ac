using Bunit;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;

namespace BelmeLix.Tests;

/// <summary>The app as Program.cs wires it, on its own seeded SQLite file.</summary>
public class AppFactory : WebApplicationFactory<Program>
{
    private readonly string _dbPath = Path.Combine(Path.GetTempPath(), $"belmelix-test-{Guid.NewGuid():N}.db");

    protected override void ConfigureWebHost(IWebHostBuilder builder) =>
        builder.UseSetting("ConnectionStrings:BelmeLix", $"Data Source={_dbPath};Pooling=False");

    /// <summary>A request scope with an HttpContext, as a page's circuit or form post has.</summary>
    public IServiceScope Scope()
    {
        var scope = Services.CreateScope();
        scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext =
            new DefaultHttpContext { RequestServices = scope.ServiceProvider };
        return scope;
    }

    public T Get<T>(IServiceScope scope) where T : notnull => scope.ServiceProvider.GetRequiredService<T>();

    /// <summary>Renders pages as a circuit does, over this scope's services.</summary>
    public BunitContext Pages(IServiceScope scope)
    {
        var pages = new BunitContext();
        pages.JSInterop.Mode = JSRuntimeMode.Loose;
        pages.Services.AddFallbackServiceProvider(scope.ServiceProvider);
        return pages;
    }

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
        File.Delete(_dbPath);
    }
}

[CollectionDefinition("app")]
public class AppCollection : ICollectionFixture<AppFactory>;
