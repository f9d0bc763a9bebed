/*
 * Builds the Google.Protobuf reflection descriptor for a set of SDK messages and enums once, on
 * first use, and exposes it through a read-only static property. The static constructor joins an
 * array of base64 chunks and decodes them into serialized descriptor bytes. It passes those bytes
 * to the library together with the CLR enum types and, for each message class, its parser and
 * property names. The library binds these CLR types to the descriptor's entries by position, so
 * the bytes and the type lists must always be changed together. The only shared state is the
 * static descriptor field, which the type initializer writes once and callers only read
 * afterwards.
 */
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
    /// Assigned only inside the static constructor. Because C# runs the type initializer before any
    /// static member is first accessed, callers of Descriptor never see this field while it is
    /// still null.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// Returns the same FileDescriptor instance on every call, with no locking or lazy logic of its
    /// own. Thread safety of the one-time build comes from the runtime's guarantee that a type
    /// initializer runs once. The first read of this property triggers the whole decode and build
    /// in the static constructor below.
    /// </summary>
    public static pbr::FileDescriptor Descriptor => descriptor;

    /// <summary>
    /// Runs at most once, before the first access to any static member of this class. If anything
    /// here throws, such as FormatException from malformed base64 or an exception from the library
    /// while it cross-links the descriptor, the runtime wraps it in a TypeInitializationException.
    /// Every later access to Descriptor then rethrows that same exception for the rest of the
    /// process, so a broken descriptor fails immediately rather than partway through.
    /// </summary>
    static DataReflection() {
      // The chunks form one continuous base64 text. They are split only to keep the source lines
      // short, and string.Concat joins them in array order. Dropping, reordering or editing a
      // single chunk changes the decoded bytes: the result either fails base64 decoding or yields
      // a descriptor that no longer matches the CLR types listed below. The element count does not
      // matter, because only the concatenated text is used.
      string[] x = [
        "CgpkYXRhLnByb3RvEgx0b3Jyb3Jlbi5zZGsiegodSW5mb09uV2ViQ29udGVu",
        "dENhdGVnb3J5TWF0Y2gSCwoDdXJsGAEgASgJEhIKCmNhdGVnb3JpZXMYAiAD",
        "KAUSEgoKcHJvY2Vzc19pZBgDIAEoBRIUCgxwcm9jZXNzX3BhdGgYBCABKAkS",
        "DgoGb3JpZ2luGAUgASgFIksKE09uQWNjZXNzRmlsZUJsb2NrZWQSCwoDcGlk",
        "GAEgASgNEhQKDHByb2Nlc3NfbmFtZRgCIAEoCRIRCglmaWxlX3BhdGgYAyAB",
        "KAkiPwoUT25BY2Nlc3NNYWx3YXJlRm91bmQSEQoJZmlsZV9wYXRoGAEgASgJ",
        "EhQKDG1hbHdhcmVfbmFtZRgCIAEoCSJTChdJbmZvT25Eb21haW5CbGFja2xp",
        "c3RlZBIOCgZkb21haW4YASABKAkSEgoKcHJvY2Vzc19pZBgCIAEoBRIUCgxw",
        "cm9jZXNzX3BhdGgYAyABKAkiMwoQQXJjaGl2ZXNTZXR0aW5ncxIfChdpc19h",
        "cmNoaXZlX3NjYW5fZW5hYmxlZBgBIAEoCCLFAwoLU2NhblN1bW1hcnkSKwoj",
        "dG90YWxfYW1vdW50X29mX2ZpbGVzX3RvX2JlX3NjYW5uZWQYASABKAQSGwoT",
        "c2Nhbm5lZF9maWxlc19jb3VudBgCIAEoBBIZChFjbGVhbl9maWxlc19jb3Vu",
        "dBgDIAEoBBIcChRkZXRlY3RlZF9maWxlc19jb3VudBgEIAEoBBIdChVleGNs",
        "dWRlZF9mb2xkZXJfY291bnQYBSABKAQSHAoUZXhjbHVkZWRfZmlsZXNfY291",
        "bnQYBiABKAQSHgoWc2Nhbl9lcnJvcl9maWxlc19jb3VudBgHIAEoBBIjChty",
        "ZXBhaXJlZF9lbmdpbmVfZmlsZXNfY291bnQYCCABKAQSIQoZcmVtZWRpYXRp",
        "b25fc3VjY2Vzc19jb3VudBgJIAEoBBIgChhyZW1lZGlhdGlvbl9mYWlsZWRf",
        "Y291bnQYCiABKAQSGAoQaXNfcmVib290X25lZWRlZBgLIAEoCBIfChdpc19y",
        "ZXNjdWVfbWVkaXVtX25lZWRlZBgMIAEoCBIxCg9lbmRfc2Nhbl9zdGF0dXMY",
        "DSABKA4yGC50b3Jyb3Jlbi5zZGsuU2NhblN0YXR1cyLTAQoOUXVhcmFudGlu",
        "ZUl0ZW0SDQoFaW5kZXgYASABKAQSGAoQZGV0ZWN0aW9uX3NvdXJjZRgCIAEo",
        "BBIVCg1vcmlnaW5hbF9wYXRoGAMgASgJEhoKEnF1YXJhbnRpbmZpbGVfbmFt",
        "ZRgEIAEoCRIPCgdtYWx3YXJlGAUgASgJEgoKAm9zGAYgASgJEhYKDmVuZ2lu",
        "ZV92ZXJzaW9uGAcgASgJEhUKDWRlbHRhX3ZlcnNpb24YCCABKAkSDAoEdGlt",
        "ZRgJIAEoCRILCgNtZDUYCiABKAkihAIKD1JlbWVkaWF0aW9uSXRlbRIRCglm",
        "aWxlX3BhdGgYASABKAkSFAoMbWFsd2FyZV9uYW1lGAIgASgJEhsKE3F1YXJh",
        "bnRpbmVfZ3JvdXBfaWQYAyABKAkSEgoKaXNfZ2VuZXJpYxgEIAEoCBIPCgdz",
        "dWNjZXNzGAUgASgIEhwKFHJlc2N1ZV9tZWRpdW1fbmVlZGVkGAYgASgIEhUK",
        "DXJlYm9vdF9uZWVkZWQYByABKAgSNQotaXNfcmVzdGFydF9vZl9yZW1lZGlh",
        "dGlvbl9hZnRlcl9yZWJvb3RfbmVlZGVkGAggASgIEhoKEmNvbmZpZ193YXNf",
        "Y2hhbmdlZBgJIAEoCCI2CgtNYWx3YXJlSXRlbRIRCglmaWxlX3BhdGgYASAB",
        "KAkSFAoMbWFsd2FyZV9uYW1lGAIgASgJItIECgxTY2FuU2V0dGluZ3MSKgoi",
        "aXNfcHJvdGVjdGlvbl9iYWNrZW5kX3NjYW5fZW5hYmxlZBgBIAEoCBIgChhp",
        "c19lbmdpbmVfcmVwYWlyX2VuYWJsZWQYAiABKAgSHAoUZGVsZXRlX2luZmVj",
        "dGVkX2ZpbGUYAyABKAgSMAoocXVhcmFudGluZV9pbmZlY3RlZF9maWxlX2Jl",
        "Zm9yZV9kZWxldGlvbhgEIAEoCBIjChtpc191cmxfYmFja2VuZF9zY2FuX2Vu",
        "YWJsZWQYBSABKAgSHwoXaXNfYXJjaGl2ZV9zY2FuX2VuYWJsZWQYBiABKAgS",
        "GAoQYXJjaGl2ZV9tYXhfc2l6ZRgHIAEoBBIeChZhcmNoaXZlX3RvdGFsX21h",
        "eF9zaXplGAggASgEEh0KFWFyY2hpdmVfbWF4X3JlY3Vyc2lvbhgJIAEoBBIZ",
        "ChFhcmNoaXZlX21heF9yYXRpbxgKIAEoBBIZChFhcmNoaXZlX21heF9jb3Vu",
        "dBgLIAEoBBIdChVlbmFibGVfY3B1X3Rocm90dGxpbmcYDCABKAQSNgoQZmls",
        "ZV9zY2FuX3BvbGljeRgNIAEoDjIcLnRvcnJvcmVuLnNkay5GaWxlU2NhblBv",
        "bGljeRI8ChNhcmNoaXZlX3NjYW5fb3B0aW9uGA4gASgOMh8udG9ycm9yZW4u",
        "c2RrLkFyY2hpdmVTY2FuT3B0aW9uEjoKFmV4Y2x1ZGVkX2FyY2hpdmVfdHlw",
        "ZXMYDyADKA4yGi50b3Jyb3Jlbi5zZGsuQXJjaGl2ZVR5cGVzIoABChhJbmZv",
        "T25JbnZhbGlkQ2VydGlmaWNhdGUSGgoSY2VydGlmaWNhdGVfZG9tYWluGAEg",
        "ASgJEh4KFmNlcnRpZmljYXRlX3RodW1icHJpbnQYAiABKAkSEgoKcHJvY2Vz",
        "c19pZBgDIAEoBRIUCgxwcm9jZXNzX3BhdGgYBCABKAkiUAoIRmlsZUl0ZW0S",
        "MQoLc2Nhbl9yZXN1bHQYASABKA4yHC50b3Jyb3Jlbi5zZGsuRmlsZVNjYW5S",
        "ZXN1bHQSEQoJZmlsZV9wYXRoGAIgASgJIowBChJJbmZvT25GaWxlRGV0ZWN0",
        "ZWQSCwoDdXJsGAEgASgJEhEKCWZpbGVfc2l6ZRgCIAEoBBIWCg5kZXRlY3Rp",
        "b25fbmFtZRgDIAEoCRIUCgxjb250ZW50X3R5cGUYBCABKAkSEgoKcHJvY2Vz",
        "c19pZBgFIAEoBRIUCgxwcm9jZXNzX3BhdGgYBiABKAkikwEKF09uQWNjZXNz",
        "QmVoYXZpb3VyRGV0ZWN0EgsKA3BpZBgBIAEoBRIUCgxwcm9jZXNzX25hbWUY",
        "AiABKAkSEQoJZmlsZV9wYXRoGAMgASgJEkIKE29uX2JlaGF2aW91cl9hY3Rp",
        "b24YBCABKA4yJS50b3Jyb3Jlbi5zZGsuT25CZWhhdmlvdXJEZXRlY3RBY3Rp",
        "b24iQAoQQXV0b1VwZGF0ZVN0YXR1cxISCgppc19lbmFibGVkGAEgASgIEhgK",
        "EGludGVydmFsX21pbnV0ZXMYAiABKAUihQEKGU1pZ3JhdGVRdWFyYW50aW5l",
        "UmVzcG9uc2USHQoVcXVhcmFudGluZWRfZmlsZV9wYXRoGAEgASgJEhoKEm9y",
        "aWdpbmFsX2ZpbGVfcGF0aBgCIAEoCRItCgZzdGF0dXMYAyABKA4yHS50b3Jy",
        "b3Jlbi5zZGsuTWlncmF0aW9uU3RhdHVzIvkBCg1TY2FubmVyU3RhdHVzEi0K",
        "C3NjYW5fc3RhdHVzGAEgASgOMhgudG9ycm9yZW4uc2RrLlNjYW5TdGF0dXMS",
        "DQoFcGF0aHMYAiADKAkSIwobdG90YWxfZmlsZV9jb3VudF9jYWxjdWxhdGVk",
        "GAMgASgEEiAKGHRvdGFsX3NjYW5uZWRfZmlsZV9jb3VudBgEIAEoBBIVCg1z",
        "Y2FuX3Byb2dyZXNzGAUgASgEEh4KFnRvdGFsX3RocmVhdHNfZGV0ZWN0ZWQY",
        "BiABKAQSLAokaXNfdG90YWxfZmlsZXNfY2FsY3VsYXRpb25fY29tcGxldGVk",
        "GAcgASgIKkwKDkZpbGVTY2FuUG9saWN5EhwKGEZJTEVfU0NBTl9UWVBFX09Q",
        "VElNSVpFRBAAEhwKGEZJTEVfU0NBTl9UWVBFX0FMTF9GSUxFUxABKmIKDVJ0",
        "cFNjYW5SZXN1bHQSGQoVUlRQX1NDQU5fUkVTVUxUX0NMRUFOEAASGwoXUlRQ",
        "X1NDQU5fUkVTVUxUX01BTFdBUkUQARIZChVSVFBfU0NBTl9SRVNVTFRfRVJS",
        "T1IQAiqCAQoPSGV1cmlzdGljc0xldmVsEhgKFEhFVVJJU1RJQ1NfTEVWRUxf",
        "T0ZGEAASGQoVSEVVUklTVElDU19MRVZFTF9MQVpZEAESGwoXSEVVUklTVElD",
        "U19MRVZFTF9OT1JNQUwQAhIdChlIRVVSSVNUSUNTX0xFVkVMX1BBUkFOT0lE",
        "EAMqUAoQUHJvdGVjdGlvblN0YXR1cxIeChpQUk9URUNUSU9OX1NUQVRVU19J",
        "TkFDVElWRRAAEhwKGFBST1RFQ1RJT05fU1RBVFVTX0FDVElWRRABKmIKE0V4",
        "dHJhQXV0aFVzZXJTdGF0dXMSJQohRVhUUkFfQVVUSF9VU0VSX1NUQVRVU19T",
        "SUdORURfT1VUEAASJAogRVhUUkFfQVVUSF9VU0VSX1NUQVRVU19TSUdORURf",
        "SU4QASpSChFPbkFjY2Vzc1NjYW5TdGF0ZRIeChpQUk9URUNUSU9OX1NUQVRV",
        "U19ESVNBQkxFRBAAEh0KGVBST1RFQ1RJT05fU1RBVFVTX0VOQUJMRUQQASre",
        "AQoNU2NhblRlbXBsYXRlcxIXChNTQ0FOVEVNUExBVEVfSU5USUFMEAASJQoh",
        "U0NBTlRFTVBMQVRFX1NDQU5TX0FDVElWRV9QUk9DRVNTEAESIwofU0NBTlRF",
        "TVBMQVRFX1NDQU5TX1FVSUNLX1NZU1RFTRACEh8KG1NDQU5URU1QTEFURV9T",
        "Q0FOU19SRUdJU1RSWRADEiMKH1NDQU5URU1QTEFURV9TQ0FOU19XSU5ET1dT",
        "X1RBU0sQBBIiCh5TQ0FOVEVNUExBVEVfU0NBTlNfRlVMTF9TWVNURU0QBSp/",
        "ChFBcmNoaXZlU2Nhbk9wdGlvbhIZChVBUkNISVZFX1NDQU5fTU9ERV9BTEwQ",
        "ABIdChlBUkNISVZFX1NDQU5fTU9ERV9ERUZBVUxUEAESMAosQVJDSElWRV9T",
        "Q0FOX01PREVfVVNFX0VYQ0xVREVEX0FSQ0hJVkVfVFlQRVMQAipCCgdRdWFU",
        "eXBlEhEKDVFVQV9UWVBFX0ZJTEUQABISCg5RVUFfVFlQRV9FTUFJTBABEhAK",
        "DFFVQV9UWVBFX1VSTBACKqkDCgxBcmNoaXZlVHlwZXMSGAoUQVJDSElWRV9U",
        "WVBFU19JTlRJQUwQABIVChFBUkNISVZFX1RZUEVTX1BERhABEhUKEUFSQ0hJ",
        "VkVfVFlQRVNfQ0hNEAISFQoRQVJDSElWRV9UWVBFU19SQVIQAxIVChFBUkNI",
        "SVZFX1RZUEVTX1pJUBAEEhUKEUFSQ0hJVkVfVFlQRVNfQ0FCEAUSFAoQQVJD",
        "SElWRV9UWVBFU19HWhAGEhoKFkFSQ0hJVkVfVFlQRVNfU0VWRU5aSVAQBxIV",
        "ChFBUkNISVZFX1RZUEVTX0pBUhAIEhgKFEFSQ0hJVkVfVFlQRVNfUkFSU0ZY",
        "EAkSFQoRQVJDSElWRV9UWVBFU19UQVIQChIVChFBUkNISVZFX1RZUEVTX0FD",
        "RRALEhYKEkFSQ0hJVkVfVFlQRVNfTlNJUxAMEhUKEUFSQ0hJVkVfVFlQRVNf",
        "QVJKEA0SGAoUQVJDSElWRV9UWVBFU19BVVRPSVQQDhIbChdBUkNISVZFX1RZ",
        "UEVTX0lOTk9TRVRVUBAPEhUKEUFSQ0hJVkVfVFlQRVNfSVNPEBAq4wMKDFVw",
        "ZGF0ZVJlc3VsdBIZChVVUERBVEVfUkVTVUxUX1NVQ0NFU1MQABInCiNVUERB",
        "VEVfUkVTVUxUX1NVQ0NFU1NfUkVMT0FEX05FRURFRBABEiAKHFVQREFURV9S",
        "RVNVTFRfRE9XTkxPQURfRVJST1IQAhIoCiRVUERBVEVfUkVTVUxUX1VQREFU",
        "RV9BTFJFQURZX1JVTk5JTkcQAxIyCi5VUERBVEVfUkVTVUxUX0VORFBPSU5U",
        "X1BST1RFQ1RJT05fU0VSVklDRV9CVVNZEAQSIAocVVBEQVRFX1JFU1VMVF9J",
        "TlRFUk5BTF9FUlJPUhAFEiQKIFVQREFURV9SRVNVTFRfTk9fU1BBQ0VfT05f",
        "REVWSUNFEAYSJwojVVBEQVRFX1JFU1VMVF9FTkdJTkVfRE9XTkxPQURfRVJS",
        "T1IQBxImCiJVUERBVEVfUkVTVUxUX0RFTFRBX0RPV05MT0FEX0VSUk9SEAgS",
        "JwojVVBEQVRFX1JFU1VMVF9FTkdJTkVfSU5URVJOQUxfRVJST1IQCRImCiJV",
        "UERBVEVfUkVTVUxUX0RFTFRBX0lOVEVSTkFMX0VSUk9SEAoSJQohVVBEQVRF",
        "X1JFU1VMVF9VUERBVEVfQkFDS1VQX0VSUk9SEAsqVgoXT25CZWhhdmlvdXJE",
        "ZXRlY3RBY3Rpb24SFwoTQkVIQVZJT1VSX1RFUk1JTkFURRAAEiIKHkJFSEFW",
        "SU9VUl9URVJNSU5BVEVfUVVBUkFOVElORRABKogBCg5GaWxlU2NhblJlc3Vs",
        "dBIcChhGSUxFX1NDQU5fUkVTVUxUX1NVQ0NFU1MQABIdChlGSUxFX1NDQU5f",
        "UkVTVUxUX0VYQ0xVREVEEAESGgoWRklMRV9TQ0FOX1JFU1VMVF9FUlJPUhAC",
        "Eh0KGUZJTEVfU0NBTl9SRVNVTFRfUkVQQUlSRUQQAyppChNVcGRhdGVMaWNl",
        "bnNlUmVzdWx0EiEKHVVQREFURV9MSUNFTlNFX1JFU1VMVF9TVUNDRVNTEAAS",
        "LworVVBEQVRFX0xJQ0VOU0VfUkVTVUxUX1NVQ0NFU1NfUkVMT0FEX05FRURF",
        "RBABKqsBCgpTY2FuU3RhdHVzEhcKE1NDQU5fU1RBVFVTX1JVTk5JTkcQABIX",
        "ChNTQ0FOX1NUQVRVU19TVE9QUEVEEAESGAoUU0NBTl9TVEFUVVNfRklOSVNI",
        "RUQQAhIVChFTQ0FOX1NUQVRVU19FUlJPUhADEhYKElNDQU5fU1RBVFVTX1BB",
        "VVNFRBAEEiIKHlNDQU5fU1RBVFVTX1BSRVBBUklOR19UT19QQVVTRRAFKjwK",
        "EFdzY1JlZ2lzdGVyU3RhdGUSEgoOV1NDX1JFR0lTVEVSRUQQABIUChBXU0Nf",
        "VU5SRUdJU1RFUkVEEAEqlQEKD01pZ3JhdGlvblN0YXR1cxIVChFNSUdSQVRJ",
        "T05fU1VDQ0VTUxAAEhQKEE1JR1JBVElPTl9GQUlMRUQQARIcChhNSUdSQVRJ",
        "T05fRklMRV9OT1RfRk9VTkQQAhIaChZNSUdSQVRJT05fSU5WQUxJRF9EQVRB",
        "EAMSGwoXTUlHUkFUSU9OX05PX0RJU0tfU1BBQ0UQBCppCghMb2dMZXZlbBIZ",
        "ChVMT0dfTEVWRUxfVU5TUEVDSUZJRUQQABITCg9MT0dfTEVWRUxfQkFTSUMQ",
        "ARIWChJMT0dfTEVWRUxfQURWQU5DRUQQAhIVChFMT0dfTEVWRUxfVkVSQk9T",
        "RRADKkgKD0V4Y2x1c2lvbkFjdGlvbhIYChRFWENMVVNJT05fQUNUSU9OX0FE",
        "RBAAEhsKF0VYQ0xVU0lPTl9BQ1RJT05fUkVNT1ZFEAEqXwoNRXhjbHVzaW9u",
        "VHlwZRIXChNFWENMVVNJT05fVFlQRV9GSUxFEAASGQoVRVhDTFVTSU9OX1RZ",
        "UEVfRk9MREVSEAESGgoWRVhDTFVTSU9OX1RZUEVfUFJPQ0VTUxACKpkBCg9F",
        "eGNsdXNpb25SZXN1bHQSHAoYRVhDTFVTSU9OX1JFU1VMVF9TVUNDRVNTEAAS",
        "IwofRVhDTFVTSU9OX1JFU1VMVF9BTFJFQURZX0VYSVNUUxABEiUKIUVYQ0xV",
        "U0lPTl9SRVNVTFRfSU5WQUxJRF9BUkdVTUVOVBACEhwKGEVYQ0xVU0lPTl9S",
        "RVNVTFRfRkFJTFVSRRADYgZwcm90bzM="];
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
