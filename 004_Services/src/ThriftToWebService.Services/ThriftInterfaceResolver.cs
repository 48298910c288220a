/*
 * Turns Thrift IDL into a reflected service description, and later into a compiled Web API
 * assembly. Build has the file resolver generate C# from the IDL and compiles it in memory with
 * Roslyn. It loads the result and reflects each nested IAsync interface into a controller
 * description and each top-level non-exception TBase type into an object description. It then
 * serializes that description to service.bin in the build's GUID directory. UpdateService reads
 * the file back, applies the confirmed verbs and routes by position, and writes one controller
 * source per interface. It compiles those with the Thrift sources into the generated API folder
 * and saves the description again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http.Formatting;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Web.Http;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using ThriftToWebService.Contracts;
using ThriftToWebService.Domain.DTOs.ThriftGeneration;
using ThriftToWebService.Domain.DTOs.ViewModels.BuildVMs;
using ThriftToWebService.Services.Util;
using static ThriftToWebService.Domain.Enums.Http;
using static ThriftToWebService.Domain.Enums.Language;

namespace ThriftToWebService.Services
{
    public class ThriftInterfaceResolver : IThriftInterfaceResolver
    {
        /// <summary>
        /// Name of the serialized ServiceDTO inside each build's GUID directory; SaveService writes
        /// it and GetService reads it.
        /// </summary>
        private const string ServiceFileName = "service.bin";

        /// <summary>
        /// Usings emitted at the top of every generated controller; they cover Task, ApiController
        /// and the Thrift client, protocol and socket transport types used in the action bodies.
        /// </summary>
        private static readonly string[] ControllerNamespaces = { "System.Threading.Tasks", "System.Web.Http", "Thrift", "Thrift.Protocol", "Thrift.Transport.Client" };

        private readonly ThriftFileResolver thriftFileResolver = new ThriftFileResolver();

        public void Build(ServiceDTO serviceDTO, string content)
        {
            // The returned GUID names the folder that holds the generated C# and later
            // service.bin, so it must be stored before SaveService runs.
            serviceDTO.BuildedFilesGUID = this.thriftFileResolver.GenerateLanguageFiles(content, LanguageFromThrift.CSharp);
            // The assembly is compiled only to be reflected over; the GUID doubles as the assembly
            // name.
            var assembly = Assembly.Load(Compile(this.ReadThriftSources(serviceDTO.BuildedFilesGUID), serviceDTO.BuildedFilesGUID));
            var types = assembly.GetTypes();

            // Each service in the IDL yields a nested IAsync interface whose declaring type is the
            // service class; one ControllerDTO is made per such interface.
            serviceDTO.Controllers = types.Where(x => x.IsInterface && x.Name == "IAsync" && x.IsNested)
                                          .Select(x => this.ResolveController(serviceDTO, x))
                                          .ToList();
            // Thrift exceptions also implement TBase, so they are filtered out along with nested
            // types, leaving plain structs such as Point.
            serviceDTO.Objects = types.Where(x => !x.IsNested && typeof(Thrift.Protocol.TBase).IsAssignableFrom(x) && !typeof(Exception).IsAssignableFrom(x))
                                      .Select(x => this.ResolveObject(x))
                                      .ToList();
            this.SaveService(serviceDTO);
        }

        /// <summary>
        /// Returns null rather than throwing when the GUID has no saved build; UpdateService turns
        /// that null into an exception.
        /// </summary>
        public ServiceDTO GetService(string guid)
        {
            string path = Path.Combine(this.thriftFileResolver.ResolveGuidDirectory(guid), ServiceFileName);
            if (!File.Exists(path))
            {
                return null;
            }
            using (var stream = File.OpenRead(path))
            {
                return (ServiceDTO)new BinaryFormatter().Deserialize(stream);
            }
        }

        public void UpdateService(BuildedServiceConfirmationVM confirmationVM)
        {
            var serviceDTO = this.GetService(confirmationVM.Guid) ?? throw new InvalidOperationException("Service builded file not found.");
            // Flattens methods across all controllers in controller order; the confirmed routes
            // are matched to this list by index.
            var methods = serviceDTO.Controllers.SelectMany(x => x.Interface.Methods).ToList();
            var routes = confirmationVM.Routes ?? new List<RouteDTO>();
            // Pairing stops at the shorter list: with three methods and two routes, the third
            // method keeps the verb and route that Build proposed. A blank Url keeps the proposed
            // route, but the verb is still overwritten.
            for (int i = 0; i < methods.Count && i < routes.Count; i++)
            {
                methods[i].HttpMethod = routes[i].HttpMethod;
                if (!string.IsNullOrWhiteSpace(routes[i].Url))
                {
                    methods[i].HttpRoute = routes[i].Url;
                }
            }
            foreach (var controller in serviceDTO.Controllers)
            {
                // Controller sources are regenerated after the routes change so the emitted
                // attributes carry the confirmed verbs and routes.
                controller.Content = WriteController(serviceDTO, controller);
            }

            string folder = WebConfigHelper.GetFolderSetting("GeneratedApiFolder");
            Directory.CreateDirectory(folder);
            var sources = this.ReadThriftSources(serviceDTO.BuildedFilesGUID).Concat(serviceDTO.Controllers.Select(x => x.Content));
            // The true variant of GetDllName names the file on disk and the false variant names
            // the assembly; the sources are the same Thrift files plus the controllers.
            File.WriteAllBytes(Path.Combine(folder, serviceDTO.GetDllName(true)), Compile(sources, serviceDTO.GetDllName(false)));
            // Replaces any earlier list, so the saved description names only this assembly.
            serviceDTO.Assemblies = new List<string> { serviceDTO.GetDllName(true) };
            this.SaveService(serviceDTO);
        }

        /// <summary>
        /// Compiles the given sources into a DLL in memory and returns its bytes; on any error
        /// diagnostic it throws with all errors joined by newlines, and warnings are ignored.
        /// </summary>
        private static byte[] Compile(IEnumerable<string> sources, string assemblyName)
        {
            string frameworkFolder = Path.GetDirectoryName(typeof(object).Assembly.Location);
            string programFolder = AppDomain.CurrentDomain.BaseDirectory;
            // Core framework assemblies come from the runtime folder and Thrift and its helper
            // packages from the application folder. Web API, HttpClient, formatting and Json.NET
            // come from wherever those already-loaded assemblies live.
            var references = new[] { "mscorlib.dll", "System.dll", "System.Core.dll", "Facades/netstandard.dll", "Facades/System.Runtime.dll", "Facades/System.Threading.Tasks.dll" }
                .Select(x => Path.Combine(frameworkFolder, x))
                .Concat(new[] { "Thrift.dll", "Microsoft.Extensions.Logging.Abstractions.dll", "System.Threading.Tasks.Extensions.dll" }.Select(x => Path.Combine(programFolder, x)))
                .Concat(new[] { typeof(ApiController), typeof(System.Net.Http.HttpResponseMessage), typeof(MediaTypeFormatter), typeof(Newtonsoft.Json.JsonConvert) }.Select(x => x.Assembly.Location))
                .Select(x => MetadataReference.CreateFromFile(x));
            var compilation = CSharpCompilation.Create(assemblyName,
                sources.Select(x => CSharpSyntaxTree.ParseText(x)),
                references,
                new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary));
            using (var stream = new MemoryStream())
            {
                var result = compilation.Emit(stream);
                if (!result.Success)
                {
                    throw new InvalidOperationException(string.Join(Environment.NewLine, result.Diagnostics.Where(x => x.Severity == DiagnosticSeverity.Error)));
                }
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Primitives, enums, string and decimal count as simple; only methods whose parameters are
        /// all simple become GET actions.
        /// </summary>
        private static bool IsSimple(Type type)
        {
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal);
        }

        /// <summary>
        /// Each interface method becomes an async action that opens a socket transport to the
        /// service's server and wraps it in a binary-protocol client. The action calls the method
        /// and returns Ok(), or Ok(result) when the method has a return type. FormatLiteral quotes
        /// and escapes the route and host, so a route containing a double quote still compiles.
        /// </summary>
        private static string WriteController(ServiceDTO serviceDTO, ControllerDTO controller)
        {
            string actions = string.Join(Environment.NewLine, controller.Interface.Methods.Select(method =>
            {
                string call = $"await client.{method.Name}({method.ParametersNamesToString()})";
                return $@"
        [{method.HttpMethodToString()}]
        [Route({SymbolDisplay.FormatLiteral(method.HttpRouteToLower(), true)})]
        public async Task<IHttpActionResult> {method.Name}({method.ParametersToString()})
        {{
            using (var transport = new TSocketTransport({SymbolDisplay.FormatLiteral(serviceDTO.ServerUrl, true)}, {serviceDTO.ServerPort}, new TConfiguration()))
            using (var client = new global::{controller.Interface.Name}.Client(new TBinaryProtocol(transport)))
            {{
                await client.OpenTransportAsync();
                {(method.MyType == null ? call + ";" + Environment.NewLine + "                return Ok();" : "return Ok(" + call + ");")}
            }}
        }}";
            }));
            // The namespace is fixed, so controllers from every build share
            // ThriftToWebService.Generated and differ only by class name.
            return $@"{controller.UsingNamespacesToString()}
namespace ThriftToWebService.Generated
{{
    public class {controller.NameControllerToString()} : ApiController
    {{{actions}
    }}
}}
";
        }

        /// <summary>
        /// Reads every .cs file under the GUID's thrift directory, including subfolders; ToList
        /// reads them all at once so the list can be enumerated again.
        /// </summary>
        private IEnumerable<string> ReadThriftSources(string guid)
        {
            return Directory.GetFiles(this.thriftFileResolver.ResolveThriftGuidDirectory(guid), "*.cs", SearchOption.AllDirectories)
                            .Select(x => File.ReadAllText(x))
                            .ToList();
        }

        private ControllerDTO ResolveController(ServiceDTO serviceDTO, Type asyncInterface)
        {
            // The IAsync interface is nested in the service class, whose name and full name drive
            // the route and the generated client reference.
            Type service = asyncInterface.DeclaringType;
            var methods = asyncInterface.GetMethods().Select(x =>
            {
                var method = new MethodDTO { Name = x.Name };
                if (x.ReturnType.IsGenericType)
                {
                    // Async methods returning Task<T> get T as their result type, while a plain
                    // Task leaves MyType null and the controller returns Ok() with no body.
                    method.SetMyType(x.ReturnType.GetGenericArguments()[0]);
                    method.MyTypeToString();
                }
                // The CancellationToken of each async method is not exposed as an action
                // parameter.
                method.Parameters = x.GetParameters().Where(p => p.ParameterType != typeof(CancellationToken)).Select(p =>
                {
                    var parameter = new ParameterDTO { Name = p.Name, MyTypeWithoutNamespace = p.ParameterType.Name };
                    parameter.SetMyType(p.ParameterType);
                    parameter.MyTypeToString();
                    return parameter;
                }).ToList();
                // For distance(Point a, Point b) the Point parameters are not simple, so the verb
                // is POST; for name(i32 id) it is GET.
                method.HttpMethod = x.GetParameters().All(p => IsSimple(p.ParameterType) || p.ParameterType == typeof(CancellationToken)) ? HttpMethod.Get : HttpMethod.Post;
                // Joins organization code, service code, version, service name and method name,
                // each lower-cased, giving for example a route ending in v1/geometry/distance.
                method.HttpRoute = string.Join("/", serviceDTO.OrganizationCodeToLower(), serviceDTO.ServiceCodeToLower(), serviceDTO.CurrentVersionToString(), service.Name.ToLower(), method.NameToLower());
                return method;
            }).ToList();

            // The full name lets the controller write global::Name.Client without depending on its
            // namespace usings.
            var interfaceDTO = new InterfaceDTO { Name = service.FullName, Methods = methods };
            interfaceDTO.SetMyType(asyncInterface);
            // The class name combines the service name, the service id and the upper-cased
            // version.
            return new ControllerDTO
            {
                Name = $"{service.Name}Service{serviceDTO.IdService}{serviceDTO.CurrentVersionToUpper()}",
                UsingNamespaces = ControllerNamespaces.ToList(),
                Interface = interfaceDTO
            };
        }

        private ObjectDTO ResolveObject(Type type)
        {
            var objectDTO = new ObjectDTO { Name = type.Name };
            objectDTO.SetMyType(type);
            // DeclaredOnly drops inherited public properties, leaving the struct's own fields such
            // as X and Y.
            objectDTO.Properties = type.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly).Select(x =>
            {
                var property = new PropertyDTO { Name = x.Name, MyTypeWithoutNamespace = x.PropertyType.Name };
                property.SetMyType(x.PropertyType);
                property.MyTypeToString();
                return property;
            }).ToList();
            return objectDTO;
        }

        /// <summary>
        /// File.Create truncates any earlier service.bin, so each save fully replaces the stored
        /// description.
        /// </summary>
        private void SaveService(ServiceDTO serviceDTO)
        {
            using (var stream = File.Create(Path.Combine(this.thriftFileResolver.ResolveGuidDirectory(serviceDTO.BuildedFilesGUID), ServiceFileName)))
            {
                new BinaryFormatter().Serialize(stream, serviceDTO);
            }
        }
    }
}
