#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Torroren.Sdk {

  /// <summary>Holder for reflection information generated from data.proto</summary>
  public static class DataReflection {
    #region Descriptor

    /// <summary>
    /// Assigned only in the static constructor, so Descriptor is non-null whenever type
    /// initialization succeeds.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// Message and enum types link back to this descriptor, which carries their field numbers, wire
    /// types and names for reflection-based features such as JSON formatting and runtime
    /// inspection.
    /// </summary>
    public static pbr::FileDescriptor Descriptor => descriptor;

    /// <summary>
    /// The static constructor runs once, before the first use of Descriptor, and the runtime makes
    /// that first run thread-safe, so callers need no locking. Message classes reach their
    /// descriptors through this holder, so parsing or serializing any of these messages triggers
    /// this initialization.
    /// </summary>
    static DataReflection() {
      // The chunks are one base64 payload split for line length and joined with string.Concat
      // before decoding; padding appears only at the end of the last chunk, so the chunks must
      // stay in order and must not be trimmed or have characters added.
      string[] x = [
        "CgpkYXRhLnByb3RvEg1wb2ludHdpbGQuc2RrInoKHUluZm9PbldlYkNvbnRl",
        "bnRDYXRlZ29yeU1hdGNoEgsKA3VybBgBIAEoCRISCgpjYXRlZ29yaWVzGAIg",
        "AygFEhIKCnByb2Nlc3NfaWQYAyABKAUSFAoMcHJvY2Vzc19wYXRoGAQgASgJ",
        "Eg4KBm9yaWdpbhgFIAEoBSJLChNPbkFjY2Vzc0ZpbGVCbG9ja2VkEgsKA3Bp",
        "ZBgBIAEoDRIUCgxwcm9jZXNzX25hbWUYAiABKAkSEQoJZmlsZV9wYXRoGAMg",
        "ASgJIj8KFE9uQWNjZXNzTWFsd2FyZUZvdW5kEhEKCWZpbGVfcGF0aBgBIAEo",
        "CRIUCgxtYWx3YXJlX25hbWUYAiABKAkiUwoXSW5mb09uRG9tYWluQmxhY2ts",
        "aXN0ZWQSDgoGZG9tYWluGAEgASgJEhIKCnByb2Nlc3NfaWQYAiABKAUSFAoM",
        "cHJvY2Vzc19wYXRoGAMgASgJIjMKEEFyY2hpdmVzU2V0dGluZ3MSHwoXaXNf",
        "YXJjaGl2ZV9zY2FuX2VuYWJsZWQYASABKAgixgMKC1NjYW5TdW1tYXJ5EisK",
        "I3RvdGFsX2Ftb3VudF9vZl9maWxlc190b19iZV9zY2FubmVkGAEgASgEEhsK",
        "E3NjYW5uZWRfZmlsZXNfY291bnQYAiABKAQSGQoRY2xlYW5fZmlsZXNfY291",
        "bnQYAyABKAQSHAoUZGV0ZWN0ZWRfZmlsZXNfY291bnQYBCABKAQSHQoVZXhj",
        "bHVkZWRfZm9sZGVyX2NvdW50GAUgASgEEhwKFGV4Y2x1ZGVkX2ZpbGVzX2Nv",
        "dW50GAYgASgEEh4KFnNjYW5fZXJyb3JfZmlsZXNfY291bnQYByABKAQSIwob",
        "cmVwYWlyZWRfZW5naW5lX2ZpbGVzX2NvdW50GAggASgEEiEKGXJlbWVkaWF0",
        "aW9uX3N1Y2Nlc3NfY291bnQYCSABKAQSIAoYcmVtZWRpYXRpb25fZmFpbGVk",
        "X2NvdW50GAogASgEEhgKEGlzX3JlYm9vdF9uZWVkZWQYCyABKAgSHwoXaXNf",
        "cmVzY3VlX21lZGl1bV9uZWVkZWQYDCABKAgSMgoPZW5kX3NjYW5fc3RhdHVz",
        "GA0gASgOMhkucG9pbnR3aWxkLnNkay5TY2FuU3RhdHVzItMBCg5RdWFyYW50",
        "aW5lSXRlbRINCgVpbmRleBgBIAEoBBIYChBkZXRlY3Rpb25fc291cmNlGAIg",
        "ASgEEhUKDW9yaWdpbmFsX3BhdGgYAyABKAkSGgoScXVhcmFudGluZmlsZV9u",
        "YW1lGAQgASgJEg8KB21hbHdhcmUYBSABKAkSCgoCb3MYBiABKAkSFgoOZW5n",
        "aW5lX3ZlcnNpb24YByABKAkSFQoNZGVsdGFfdmVyc2lvbhgIIAEoCRIMCgR0",
        "aW1lGAkgASgJEgsKA21kNRgKIAEoCSKEAgoPUmVtZWRpYXRpb25JdGVtEhEK",
        "CWZpbGVfcGF0aBgBIAEoCRIUCgxtYWx3YXJlX25hbWUYAiABKAkSGwoTcXVh",
        "cmFudGluZV9ncm91cF9pZBgDIAEoCRISCgppc19nZW5lcmljGAQgASgIEg8K",
        "B3N1Y2Nlc3MYBSABKAgSHAoUcmVzY3VlX21lZGl1bV9uZWVkZWQYBiABKAgS",
        "FQoNcmVib290X25lZWRlZBgHIAEoCBI1Ci1pc19yZXN0YXJ0X29mX3JlbWVk",
        "aWF0aW9uX2FmdGVyX3JlYm9vdF9uZWVkZWQYCCABKAgSGgoSY29uZmlnX3dh",
        "c19jaGFuZ2VkGAkgASgIIjYKC01hbHdhcmVJdGVtEhEKCWZpbGVfcGF0aBgB",
        "IAEoCRIUCgxtYWx3YXJlX25hbWUYAiABKAki1QQKDFNjYW5TZXR0aW5ncxIq",
        "CiJpc19wcm90ZWN0aW9uX2JhY2tlbmRfc2Nhbl9lbmFibGVkGAEgASgIEiAK",
        "GGlzX2VuZ2luZV9yZXBhaXJfZW5hYmxlZBgCIAEoCBIcChRkZWxldGVfaW5m",
        "ZWN0ZWRfZmlsZRgDIAEoCBIwCihxdWFyYW50aW5lX2luZmVjdGVkX2ZpbGVf",
        "YmVmb3JlX2RlbGV0aW9uGAQgASgIEiMKG2lzX3VybF9iYWNrZW5kX3NjYW5f",
        "ZW5hYmxlZBgFIAEoCBIfChdpc19hcmNoaXZlX3NjYW5fZW5hYmxlZBgGIAEo",
        "CBIYChBhcmNoaXZlX21heF9zaXplGAcgASgEEh4KFmFyY2hpdmVfdG90YWxf",
        "bWF4X3NpemUYCCABKAQSHQoVYXJjaGl2ZV9tYXhfcmVjdXJzaW9uGAkgASgE",
        "EhkKEWFyY2hpdmVfbWF4X3JhdGlvGAogASgEEhkKEWFyY2hpdmVfbWF4X2Nv",
        "dW50GAsgASgEEh0KFWVuYWJsZV9jcHVfdGhyb3R0bGluZxgMIAEoBBI3ChBm",
        "aWxlX3NjYW5fcG9saWN5GA0gASgOMh0ucG9pbnR3aWxkLnNkay5GaWxlU2Nh",
        "blBvbGljeRI9ChNhcmNoaXZlX3NjYW5fb3B0aW9uGA4gASgOMiAucG9pbnR3",
        "aWxkLnNkay5BcmNoaXZlU2Nhbk9wdGlvbhI7ChZleGNsdWRlZF9hcmNoaXZl",
        "X3R5cGVzGA8gAygOMhsucG9pbnR3aWxkLnNkay5BcmNoaXZlVHlwZXMigAEK",
        "GEluZm9PbkludmFsaWRDZXJ0aWZpY2F0ZRIaChJjZXJ0aWZpY2F0ZV9kb21h",
        "aW4YASABKAkSHgoWY2VydGlmaWNhdGVfdGh1bWJwcmludBgCIAEoCRISCgpw",
        "cm9jZXNzX2lkGAMgASgFEhQKDHByb2Nlc3NfcGF0aBgEIAEoCSJRCghGaWxl",
        "SXRlbRIyCgtzY2FuX3Jlc3VsdBgBIAEoDjIdLnBvaW50d2lsZC5zZGsuRmls",
        "ZVNjYW5SZXN1bHQSEQoJZmlsZV9wYXRoGAIgASgJIowBChJJbmZvT25GaWxl",
        "RGV0ZWN0ZWQSCwoDdXJsGAEgASgJEhEKCWZpbGVfc2l6ZRgCIAEoBBIWCg5k",
        "ZXRlY3Rpb25fbmFtZRgDIAEoCRIUCgxjb250ZW50X3R5cGUYBCABKAkSEgoK",
        "cHJvY2Vzc19pZBgFIAEoBRIUCgxwcm9jZXNzX3BhdGgYBiABKAkilAEKF09u",
        "QWNjZXNzQmVoYXZpb3VyRGV0ZWN0EgsKA3BpZBgBIAEoBRIUCgxwcm9jZXNz",
        "X25hbWUYAiABKAkSEQoJZmlsZV9wYXRoGAMgASgJEkMKE29uX2JlaGF2aW91",
        "cl9hY3Rpb24YBCABKA4yJi5wb2ludHdpbGQuc2RrLk9uQmVoYXZpb3VyRGV0",
        "ZWN0QWN0aW9uIkAKEEF1dG9VcGRhdGVTdGF0dXMSEgoKaXNfZW5hYmxlZBgB",
        "IAEoCBIYChBpbnRlcnZhbF9taW51dGVzGAIgASgFIoYBChlNaWdyYXRlUXVh",
        "cmFudGluZVJlc3BvbnNlEh0KFXF1YXJhbnRpbmVkX2ZpbGVfcGF0aBgBIAEo",
        "CRIaChJvcmlnaW5hbF9maWxlX3BhdGgYAiABKAkSLgoGc3RhdHVzGAMgASgO",
        "Mh4ucG9pbnR3aWxkLnNkay5NaWdyYXRpb25TdGF0dXMi+gEKDVNjYW5uZXJT",
        "dGF0dXMSLgoLc2Nhbl9zdGF0dXMYASABKA4yGS5wb2ludHdpbGQuc2RrLlNj",
        "YW5TdGF0dXMSDQoFcGF0aHMYAiADKAkSIwobdG90YWxfZmlsZV9jb3VudF9j",
        "YWxjdWxhdGVkGAMgASgEEiAKGHRvdGFsX3NjYW5uZWRfZmlsZV9jb3VudBgE",
        "IAEoBBIVCg1zY2FuX3Byb2dyZXNzGAUgASgEEh4KFnRvdGFsX3RocmVhdHNf",
        "ZGV0ZWN0ZWQYBiABKAQSLAokaXNfdG90YWxfZmlsZXNfY2FsY3VsYXRpb25f",
        "Y29tcGxldGVkGAcgASgIKkwKDkZpbGVTY2FuUG9saWN5EhwKGEZJTEVfU0NB",
        "Tl9UWVBFX09QVElNSVpFRBAAEhwKGEZJTEVfU0NBTl9UWVBFX0FMTF9GSUxF",
        "UxABKmIKDVJ0cFNjYW5SZXN1bHQSGQoVUlRQX1NDQU5fUkVTVUxUX0NMRUFO",
        "EAASGwoXUlRQX1NDQU5fUkVTVUxUX01BTFdBUkUQARIZChVSVFBfU0NBTl9S",
        "RVNVTFRfRVJST1IQAiqCAQoPSGV1cmlzdGljc0xldmVsEhgKFEhFVVJJU1RJ",
        "Q1NfTEVWRUxfT0ZGEAASGQoVSEVVUklTVElDU19MRVZFTF9MQVpZEAESGwoX",
        "SEVVUklTVElDU19MRVZFTF9OT1JNQUwQAhIdChlIRVVSSVNUSUNTX0xFVkVM",
        "X1BBUkFOT0lEEAMqUAoQUHJvdGVjdGlvblN0YXR1cxIeChpQUk9URUNUSU9O",
        "X1NUQVRVU19JTkFDVElWRRAAEhwKGFBST1RFQ1RJT05fU1RBVFVTX0FDVElW",
        "RRABKmIKE0V4dHJhQXV0aFVzZXJTdGF0dXMSJQohRVhUUkFfQVVUSF9VU0VS",
        "X1NUQVRVU19TSUdORURfT1VUEAASJAogRVhUUkFfQVVUSF9VU0VSX1NUQVRV",
        "U19TSUdORURfSU4QASpSChFPbkFjY2Vzc1NjYW5TdGF0ZRIeChpQUk9URUNU",
        "SU9OX1NUQVRVU19ESVNBQkxFRBAAEh0KGVBST1RFQ1RJT05fU1RBVFVTX0VO",
        "QUJMRUQQASreAQoNU2NhblRlbXBsYXRlcxIXChNTQ0FOVEVNUExBVEVfSU5U",
        "SUFMEAASJQohU0NBTlRFTVBMQVRFX1NDQU5TX0FDVElWRV9QUk9DRVNTEAES",
        "IwofU0NBTlRFTVBMQVRFX1NDQU5TX1FVSUNLX1NZU1RFTRACEh8KG1NDQU5U",
        "RU1QTEFURV9TQ0FOU19SRUdJU1RSWRADEiMKH1NDQU5URU1QTEFURV9TQ0FO",
        "U19XSU5ET1dTX1RBU0sQBBIiCh5TQ0FOVEVNUExBVEVfU0NBTlNfRlVMTF9T",
        "WVNURU0QBSp/ChFBcmNoaXZlU2Nhbk9wdGlvbhIZChVBUkNISVZFX1NDQU5f",
        "TU9ERV9BTEwQABIdChlBUkNISVZFX1NDQU5fTU9ERV9ERUZBVUxUEAESMAos",
        "QVJDSElWRV9TQ0FOX01PREVfVVNFX0VYQ0xVREVEX0FSQ0hJVkVfVFlQRVMQ",
        "AipCCgdRdWFUeXBlEhEKDVFVQV9UWVBFX0ZJTEUQABISCg5RVUFfVFlQRV9F",
        "TUFJTBABEhAKDFFVQV9UWVBFX1VSTBACKqkDCgxBcmNoaXZlVHlwZXMSGAoU",
        "QVJDSElWRV9UWVBFU19JTlRJQUwQABIVChFBUkNISVZFX1RZUEVTX1BERhAB",
        "EhUKEUFSQ0hJVkVfVFlQRVNfQ0hNEAISFQoRQVJDSElWRV9UWVBFU19SQVIQ",
        "AxIVChFBUkNISVZFX1RZUEVTX1pJUBAEEhUKEUFSQ0hJVkVfVFlQRVNfQ0FC",
        "EAUSFAoQQVJDSElWRV9UWVBFU19HWhAGEhoKFkFSQ0hJVkVfVFlQRVNfU0VW",
        "RU5aSVAQBxIVChFBUkNISVZFX1RZUEVTX0pBUhAIEhgKFEFSQ0hJVkVfVFlQ",
        "RVNfUkFSU0ZYEAkSFQoRQVJDSElWRV9UWVBFU19UQVIQChIVChFBUkNISVZF",
        "X1RZUEVTX0FDRRALEhYKEkFSQ0hJVkVfVFlQRVNfTlNJUxAMEhUKEUFSQ0hJ",
        "VkVfVFlQRVNfQVJKEA0SGAoUQVJDSElWRV9UWVBFU19BVVRPSVQQDhIbChdB",
        "UkNISVZFX1RZUEVTX0lOTk9TRVRVUBAPEhUKEUFSQ0hJVkVfVFlQRVNfSVNP",
        "EBAq4wMKDFVwZGF0ZVJlc3VsdBIZChVVUERBVEVfUkVTVUxUX1NVQ0NFU1MQ",
        "ABInCiNVUERBVEVfUkVTVUxUX1NVQ0NFU1NfUkVMT0FEX05FRURFRBABEiAK",
        "HFVQREFURV9SRVNVTFRfRE9XTkxPQURfRVJST1IQAhIoCiRVUERBVEVfUkVT",
        "VUxUX1VQREFURV9BTFJFQURZX1JVTk5JTkcQAxIyCi5VUERBVEVfUkVTVUxU",
        "X0VORFBPSU5UX1BST1RFQ1RJT05fU0VSVklDRV9CVVNZEAQSIAocVVBEQVRF",
        "X1JFU1VMVF9JTlRFUk5BTF9FUlJPUhAFEiQKIFVQREFURV9SRVNVTFRfTk9f",
        "U1BBQ0VfT05fREVWSUNFEAYSJwojVVBEQVRFX1JFU1VMVF9FTkdJTkVfRE9X",
        "TkxPQURfRVJST1IQBxImCiJVUERBVEVfUkVTVUxUX0RFTFRBX0RPV05MT0FE",
        "X0VSUk9SEAgSJwojVVBEQVRFX1JFU1VMVF9FTkdJTkVfSU5URVJOQUxfRVJS",
        "T1IQCRImCiJVUERBVEVfUkVTVUxUX0RFTFRBX0lOVEVSTkFMX0VSUk9SEAoS",
        "JQohVVBEQVRFX1JFU1VMVF9VUERBVEVfQkFDS1VQX0VSUk9SEAsqVgoXT25C",
        "ZWhhdmlvdXJEZXRlY3RBY3Rpb24SFwoTQkVIQVZJT1VSX1RFUk1JTkFURRAA",
        "EiIKHkJFSEFWSU9VUl9URVJNSU5BVEVfUVVBUkFOVElORRABKogBCg5GaWxl",
        "U2NhblJlc3VsdBIcChhGSUxFX1NDQU5fUkVTVUxUX1NVQ0NFU1MQABIdChlG",
        "SUxFX1NDQU5fUkVTVUxUX0VYQ0xVREVEEAESGgoWRklMRV9TQ0FOX1JFU1VM",
        "VF9FUlJPUhACEh0KGUZJTEVfU0NBTl9SRVNVTFRfUkVQQUlSRUQQAyppChNV",
        "cGRhdGVMaWNlbnNlUmVzdWx0EiEKHVVQREFURV9MSUNFTlNFX1JFU1VMVF9T",
        "VUNDRVNTEAASLworVVBEQVRFX0xJQ0VOU0VfUkVTVUxUX1NVQ0NFU1NfUkVM",
        "T0FEX05FRURFRBABKqsBCgpTY2FuU3RhdHVzEhcKE1NDQU5fU1RBVFVTX1JV",
        "Tk5JTkcQABIXChNTQ0FOX1NUQVRVU19TVE9QUEVEEAESGAoUU0NBTl9TVEFU",
        "VVNfRklOSVNIRUQQAhIVChFTQ0FOX1NUQVRVU19FUlJPUhADEhYKElNDQU5f",
        "U1RBVFVTX1BBVVNFRBAEEiIKHlNDQU5fU1RBVFVTX1BSRVBBUklOR19UT19Q",
        "QVVTRRAFKjwKEFdzY1JlZ2lzdGVyU3RhdGUSEgoOV1NDX1JFR0lTVEVSRUQQ",
        "ABIUChBXU0NfVU5SRUdJU1RFUkVEEAEqlQEKD01pZ3JhdGlvblN0YXR1cxIV",
        "ChFNSUdSQVRJT05fU1VDQ0VTUxAAEhQKEE1JR1JBVElPTl9GQUlMRUQQARIc",
        "ChhNSUdSQVRJT05fRklMRV9OT1RfRk9VTkQQAhIaChZNSUdSQVRJT05fSU5W",
        "QUxJRF9EQVRBEAMSGwoXTUlHUkFUSU9OX05PX0RJU0tfU1BBQ0UQBCppCghM",
        "b2dMZXZlbBIZChVMT0dfTEVWRUxfVU5TUEVDSUZJRUQQABITCg9MT0dfTEVW",
        "RUxfQkFTSUMQARIWChJMT0dfTEVWRUxfQURWQU5DRUQQAhIVChFMT0dfTEVW",
        "RUxfVkVSQk9TRRADKkgKD0V4Y2x1c2lvbkFjdGlvbhIYChRFWENMVVNJT05f",
        "QUNUSU9OX0FERBAAEhsKF0VYQ0xVU0lPTl9BQ1RJT05fUkVNT1ZFEAEqXwoN",
        "RXhjbHVzaW9uVHlwZRIXChNFWENMVVNJT05fVFlQRV9GSUxFEAASGQoVRVhD",
        "TFVTSU9OX1RZUEVfRk9MREVSEAESGgoWRVhDTFVTSU9OX1RZUEVfUFJPQ0VT",
        "UxACKpkBCg9FeGNsdXNpb25SZXN1bHQSHAoYRVhDTFVTSU9OX1JFU1VMVF9T",
        "VUNDRVNTEAASIwofRVhDTFVTSU9OX1JFU1VMVF9BTFJFQURZX0VYSVNUUxAB",
        "EiUKIUVYQ0xVU0lPTl9SRVNVTFRfSU5WQUxJRF9BUkdVTUVOVBACEhwKGEVY",
        "Q0xVU0lPTl9SRVNVTFRfRkFJTFVSRRADYgZwcm90bzM="];
      // The type lists are positional: enum CLR types must follow the enum order in the descriptor
      // bytes, and each message entry must follow the message order. Reordering either list, or a
      // property-name array, attaches a CLR type or property to the wrong descriptor element.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(global::System.Convert.FromBase64String(string.Concat(x)),
          new pbr::FileDescriptor[] { },
          new pbr::GeneratedClrTypeInfo(new[] {typeof(global::Torroren.Sdk.FileScanPolicy), typeof(global::Torroren.Sdk.RtpScanResult), typeof(global::Torroren.Sdk.HeuristicsLevel), typeof(global::Torroren.Sdk.ProtectionStatus), typeof(global::Torroren.Sdk.ExtraAuthUserStatus), typeof(global::Torroren.Sdk.OnAccessScanState), typeof(global::Torroren.Sdk.ScanTemplates), typeof(global::Torroren.Sdk.ArchiveScanOption), typeof(global::Torroren.Sdk.QuaType), typeof(global::Torroren.Sdk.ArchiveTypes), typeof(global::Torroren.Sdk.UpdateResult), typeof(global::Torroren.Sdk.OnBehaviourDetectAction), typeof(global::Torroren.Sdk.FileScanResult), typeof(global::Torroren.Sdk.UpdateLicenseResult), typeof(global::Torroren.Sdk.ScanStatus), typeof(global::Torroren.Sdk.WscRegisterState), typeof(global::Torroren.Sdk.MigrationStatus), typeof(global::Torroren.Sdk.LogLevel), typeof(global::Torroren.Sdk.ExclusionAction), typeof(global::Torroren.Sdk.ExclusionType), typeof(global::Torroren.Sdk.ExclusionResult), }, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Torroren.Sdk.InfoOnWebContentCategoryMatch), global::Torroren.Sdk.InfoOnWebContentCategoryMatch.Parser, new[]{ "Url", "Categories", "ProcessId", "ProcessPath", "Origin" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Torroren.Sdk.OnAccessFileBlocked), global::Torroren.Sdk.OnAccessFileBlocked.Parser, new[]{ "Pid", "ProcessName", "FilePath" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Torroren.Sdk.OnAccessMalwareFound), global::Torroren.Sdk.OnAccessMalwareFound.Parser, new[]{ "FilePath", "MalwareName" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Torroren.Sdk.InfoOnDomainBlacklisted), global::Torroren.Sdk.InfoOnDomainBlacklisted.Parser, new[]{ "Domain", "ProcessId", "ProcessPath" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Torroren.Sdk.ArchivesSettings), global::Torroren.Sdk.ArchivesSettings.Parser, new[]{ "IsArchiveScanEnabled" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Torroren.Sdk.ScanSummary), global::Torroren.Sdk.ScanSummary.Parser, new[]{ "TotalAmountOfFilesToBeScanned", "ScannedFilesCount", "CleanFilesCount", "DetectedFilesCount", "ExcludedFolderCount", "ExcludedFilesCount", "ScanErrorFilesCount", "RepairedEngineFilesCount", "RemediationSuccessCount", "RemediationFailedCount", "IsRebootNeeded", "IsRescueMediumNeeded", "EndScanStatus" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Torroren.Sdk.QuarantineItem), global::Torroren.Sdk.QuarantineItem.Parser, new[]{ "Index", "DetectionSource", "OriginalPath", "QuarantinfileName", "Malware", "Os", "EngineVersion", "DeltaVersion", "Time", "Md5" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Torroren.Sdk.RemediationItem), global::Torroren.Sdk.RemediationItem.Parser, new[]{ "FilePath", "MalwareName", "QuarantineGroupId", "IsGeneric", "Success", "RescueMediumNeeded", "RebootNeeded", "IsRestartOfRemediationAfterRebootNeeded", "ConfigWasChanged" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Torroren.Sdk.MalwareItem), global::Torroren.Sdk.MalwareItem.Parser, new[]{ "FilePath", "MalwareName" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Torroren.Sdk.ScanSettings), global::Torroren.Sdk.ScanSettings.Parser, new[]{ "IsProtectionBackendScanEnabled", "IsEngineRepairEnabled", "DeleteInfectedFile", "QuarantineInfectedFileBeforeDeletion", "IsUrlBackendScanEnabled", "IsArchiveScanEnabled", "ArchiveMaxSize", "ArchiveTotalMaxSize", "ArchiveMaxRecursion", "ArchiveMaxRatio", "ArchiveMaxCount", "EnableCpuThrottling", "FileScanPolicy", "ArchiveScanOption", "ExcludedArchiveTypes" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Torroren.Sdk.InfoOnInvalidCertificate), global::Torroren.Sdk.InfoOnInvalidCertificate.Parser, new[]{ "CertificateDomain", "CertificateThumbprint", "ProcessId", "ProcessPath" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Torroren.Sdk.FileItem), global::Torroren.Sdk.FileItem.Parser, new[]{ "ScanResult", "FilePath" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Torroren.Sdk.InfoOnFileDetected), global::Torroren.Sdk.InfoOnFileDetected.Parser, new[]{ "Url", "FileSize", "DetectionName", "ContentType", "ProcessId", "ProcessPath" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Torroren.Sdk.OnAccessBehaviourDetect), global::Torroren.Sdk.OnAccessBehaviourDetect.Parser, new[]{ "Pid", "ProcessName", "FilePath", "OnBehaviourAction" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Torroren.Sdk.AutoUpdateStatus), global::Torroren.Sdk.AutoUpdateStatus.Parser, new[]{ "IsEnabled", "IntervalMinutes" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Torroren.Sdk.MigrateQuarantineResponse), global::Torroren.Sdk.MigrateQuarantineResponse.Parser, new[]{ "QuarantinedFilePath", "OriginalFilePath", "Status" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Torroren.Sdk.ScannerStatus), global::Torroren.Sdk.ScannerStatus.Parser, new[]{ "ScanStatus", "Paths", "TotalFileCountCalculated", "TotalScannedFileCount", "ScanProgress", "TotalThreatsDetected", "IsTotalFilesCalculationCompleted" }, null, null, null, null)
          }));
    }
    #endregion
  }
}

#endregion Designer generated code
