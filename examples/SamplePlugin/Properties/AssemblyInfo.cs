using System.Runtime.InteropServices;

[assembly: Guid("5c1f4a4e-2b7d-4f0e-9d6a-3e8b2f7c9a10")]
